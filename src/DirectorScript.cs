/*
 * Persistent singleton that runs app start-up, moves between scenes behind a screen fade, plays
 * menu music, syncs config and saved progress with a server, and reports scores. Awake sets up the
 * instance and the shop item database, starts the server fetches, and hides the load screen
 * through CompletePrepareApplication. Navigation pushes scene names onto sceneStack and calls
 * FadeToScene. FixedUpdate darkens the fade sheet until FadingEnded loads the top of the stack,
 * either directly or through LoadWithLoadScreen, and then brightens it again. Cached and server
 * JSON both reach the shop lists through UpdateShopItems.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class DirectorScript : MonoBehaviour {
	// consts
	const float MINIMUM_LOAD_TIME = 7;
	
	// static
	public static readonly int BALL_LAYER = 8;
	/// <summary>
	/// Null until the first Awake runs in play mode; any later copy destroys itself in Awake, so
	/// this keeps pointing at the first one.
	/// </summary>
	public static DirectorScript Instance {
	        get { return instance;
	}
	}
	
	// public
	public enum FadeMode { None = 0, In, Out };
	public GameObject loadBlinktext;
	public GUITexture  fadeSheet;
	public AudioClip menuMusic;
	/// <summary>
	/// Real seconds between the last two Update calls, capped at 0.5, so it keeps counting when
	/// Time.timeScale is 0; after a 3 second stall it returns 0.5.
	/// </summary>
	public float DeltaRealTime { get {
	        return deltaRealTime;
	}
	}
	public DataScript.LevelInfo CurrentLevel { get { return currentLevel; } }
	
	public ShopItemDatabase ShopItemDatabase { get { return shopItemDatabase; } }
	public ShopItemDatabase shopItemDatabasePrefab;
	
	public GameObject ShopOverlayPrefab;
	public UITextDialog textDialogPrefab;
	public UIWaitDialog waitDialogPrefab;
	public GameObject loadScreenRoot;
	/// <summary>
	/// May be left unset; it is only activated once start-up preparation finishes.
	/// </summary>
	public EventTimer beginTimer;
	
	// properties
	public int CurrentSelectedTier { get; private set; }
	public List<GameObject> pluginManagerPrefabs = new List<GameObject> ();

	// methods
	void Awake () {
		// Awake does nothing in the editor outside play mode.
		if (!Application.isPlaying) {
			return;
		}
		
		// A second director, for example from reloading the starting scene, removes itself so the
		// first instance and its state persist.
		if (instance != null) {
			DestroyObject (gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad (this);
		// The fade sheet starts fully transparent; FixedUpdate only recolours it once a fade
		// begins.
		fadeSheet.color = Color.clear;

		// init shop item databases
		currentLevel = DataScript.GetLevelInfo (Application.loadedLevelName);
		// The starting scene is the stack's first entry, so FadeToPreviousScene has a scene to pop
		// back to.
		sceneStack.Add (Application.loadedLevelName);
		shopItemDatabase = (ShopItemDatabase)Instantiate (shopItemDatabasePrefab);
		// Parenting the database under this object lets it survive scene loads along with the
		// director.
		shopItemDatabase.transform.parent = transform;

		// init device
		Application.targetFrameRate = 60;
		Screen.sleepTimeout = 0;

		AskForReview ();
		
		foreach (GameObject prefab in pluginManagerPrefabs)
			Instantiate (prefab);
		
		FacebookAndroid.init (AppConfig.FACEBOOK_APP_ID);
		TwitterAndroid.init (AppConfig.TWITTER_CONSUMER_KEY, AppConfig.TWITTER_CONSUMER_SECRET);
		IABAndroid.init (AppConfig.DEVELOPER_PUBLIC_KEY);
		TapjoyConnect.init (AppConfig.TAPJOY_APP_ID, AppConfig.TAPJOY_APP_SECRET);
		OpenFeintFacade.Init (AppConfig.OPENFEINT_APP_NAME, AppConfig.OPENFEINT_PRODUCT_KEY, AppConfig.OPENFEINT_PRODUCT_SECRET, AppConfig.OPENFEINT_CLIENT_ID);

		// Only bank items get the prefix, so bank entries in cached or server JSON must carry
		// prefixed identifiers for UpdateShopItems to match them.
		foreach (ShopItemDatabase.ShopItem item in shopItemDatabase.bank) {
			item.uniqueIdentifier = AppConfig.STOREKIT_PREFIX + item.uniqueIdentifier;
		}

		// pop persistencce from server
		if (Persistence.GetTotalUnlockedFeathers () == 0) {
			StartCoroutine (PopPersistenceFromServer (() => CompletePrepareApplication (), () => CompletePrepareApplication ()));
		} else {
			CompletePrepareApplication ();
		}

		// import-export
		JsonMapper.RegisterExporter<Texture2D> ((obj, writer) => {
			if (obj != null) {
				writer.Write (obj.name);
			} else {
				writer.Write (string.Empty);
			}
		});
		JsonMapper.RegisterExporter<Material> ((obj, writer) => {
			if (obj != null) {
				writer.Write (obj.name);
			} else {
				writer.Write (string.Empty);
			}
		});
		JsonMapper.RegisterImporter<string, Texture2D> ((input) => {
			return null;
		});
		JsonMapper.RegisterImporter<string, Material> ((input) => {
			return null;
		});

		// Sets the field directly, so this does not write the stored ads flag the way the ShowAds
		// setter does.
		showAds = false;
		// Apply the shop data cached from an earlier config first; the server fetch below
		// overwrites it only when it succeeds.
		if (PlayerPrefs.HasKey ("shopItemsDatabaseSkins")) {
			UpdateShopItems (ref shopItemDatabase.skins, "shopItemsDatabaseSkins", PlayerPrefs.GetString ("shopItemsDatabaseSkins"));
		}
		if (PlayerPrefs.HasKey ("shopItemsDatabaseTiers")) {
			UpdateShopItems (ref shopItemDatabase.bank, "shopItemsDatabaseTiers", PlayerPrefs.GetString ("shopItemsDatabaseTiers"));
		}
		StartCoroutine (LoadConfigFromServer ());

		Debug.Log ("device model: " + SystemInfo.deviceModel);
		Debug.Log ("device model: " + SystemInfo.deviceName);
		Debug.Log ("device type: " + SystemInfo.deviceType);
	}

	private void Start () {
		FlurryAndroid.onStartSession (AppConfig.FLURRY_ID);
	}
	
	/// <summary>
	/// Parses json into shop items and copies title, coins, amount, level costs and type onto each
	/// existing item with the same uniqueIdentifier. Items in json with no match are ignored, and
	/// existing items missing from json keep their values. The json is cached under key only after
	/// a successful parse. On a parse failure newItems becomes items itself, so each item is copied
	/// onto itself and the list stays as it was.
	/// </summary>
	void UpdateShopItems (ref List<ShopItemDatabase.ShopItem> items, string key, string json) {
		List<ShopItemDatabase.ShopItem> newItems = null;
		try {
			newItems = JsonMapper.ToObject<List<ShopItemDatabase.ShopItem>> (json);
			PlayerPrefs.SetString (key, json);
			Debug.Log ("Complete update shop items");
		} catch (System.Exception e) {
			newItems = items;
			Debug.LogError ("Cant update shop items: " + e.Message);
		}
		
		foreach (ShopItemDatabase.ShopItem newItem in newItems) {
			foreach (ShopItemDatabase.ShopItem item in items) {
				if (item.uniqueIdentifier == newItem.uniqueIdentifier) {
					item.title = newItem.title; 
					item.coins = newItem.coins;
					item.amount = newItem.amount;
					// A fresh list, so the kept item and the parsed item do not share one
					// levelCosts list.
					item.levelCosts = new List<int> (newItem.levelCosts);
					item.type = newItem.type;
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Ends start-up: the load screen is hidden and the optional begin timer is started.
	/// </summary>
	void CompletePrepareApplication () {
		loadScreenRoot.gameObject.SetActiveRecursively (false);
		if (beginTimer != null) {
			beginTimer.activated = true;
		}
	}
	
	void OnApplicationPause(bool _Pause)
	{
		// Resuming starts a new analytics session, refetches the config and offers the review
		// prompt again; pausing ends the session.
		if(_Pause != true)
		{
			FlurryAndroid.onStartSession (AppConfig.FLURRY_ID);
	        ApplicationWillEnterForeground();
		}
		else 
		{
			FlurryAndroid.onEndSession ();
		}
	}
	
	void OnApplicationQuit () {
		FlurryAndroid.onEndSession ();
	}
	
	void ApplicationWillEnterForeground() {
		StartCoroutine (LoadConfigFromServer ());
		AskForReview ();
	}

	IEnumerator RegisterDeviceTokenOnPushServer (string deviceToken) {
		string bundleIdentifier = NSMainBundleBinding.getBundleIdentifier ();
		string provisioningType = AppConfig.PROVISIONING_TYPE;
		// Ticks are 100 ns, so dividing by 10,000,000 gives whole seconds; a UTC+2 offset of
		// 72,000,000,000 ticks becomes 7200.
		int tzOffset = (int)(System.TimeZone.CurrentTimeZone.GetUtcOffset (System.DateTime.Now).Ticks / 10000000);
		string tzDescription = System.TimeZone.CurrentTimeZone.StandardName;
		
		string url = string.Format ("http://api.game-service.example/egg_punch/register_apns_device?token={0}&bundle_id={1}&provisioning_type={2}&tz_offset={3}&tz_description={4}", deviceToken, bundleIdentifier, provisioningType, tzOffset, WWW.EscapeURL (tzDescription));
		Debug.Log ("Registering device with push server: " + deviceToken);
		WWW www = new WWW (url);
		yield return www;
		Debug.Log ("Device registered device token with push server: " + www.text);
	}
	
	/// <summary>
	/// Fetches the remote config, which can force a redirect alert and refresh both shop lists. The
	/// query carries a random number from 0 to 1000 from Random.value. A network error leaves
	/// everything unchanged.
	/// </summary>
	IEnumerator LoadConfigFromServer () {
		string url = string.Format ("http://client.game-service.example/eggpunch/?c=config&udid={0}&app_id={1}&rnd={2}&device_type={3}", SystemInfo.deviceUniqueIdentifier, NSMainBundleBinding.getBundleIdentifier (), Mathf.FloorToInt (UnityEngine.Random.value * 1000), WWW.EscapeURL(SystemInfo.deviceModel));
		WWW www = new WWW (url);
		
		Debug.Log ("Load config from server: " + url);
		yield return www;
		
		if (www.isDone && www.error == null) {
			// A missing key or a value of the wrong type throws out of this block, which skips
			// every later step, including the shop updates.
			try {
				JsonData ht = JsonMapper.ToObject (www.text);
				ShowAds = false;

				// force_redirect is read as a JSON number, while can_cancel_redirect must be a
				// string holding a number, such as "1".
				bool forceRedirect = (int)ht ["force_redirect"] == 1;
				string redirectTitle = (string)ht ["redirect_title"];
				string redirectMessage = (string)ht ["redirect_message"];
				bool canCancelRedirect = int.Parse ((string)ht ["can_cancel_redirect"]) == 1;
				redirectUrl = (string)ht ["buy_url"];

				if (forceRedirect) {
					// Removing before adding keeps exactly one subscription even when the config
					// is loaded again on each resume.
					EtceteraAndroidManager.alertButtonClickedEvent -= redirectWindowButtonClicked;
					EtceteraAndroidManager.alertButtonClickedEvent += redirectWindowButtonClicked;
					if (canCancelRedirect) {
						EtceteraAndroid.showAlert(redirectTitle, redirectMessage, "Redirect", "Cancel");
					} else {
						EtceteraAndroid.showAlert(redirectTitle, redirectMessage, "Redirect");
					}
				}

				// Each subtree is turned back into JSON text so UpdateShopItems can both parse it
				// and cache it: items update skins and tiers update the bank.
				UpdateShopItems (ref shopItemDatabase.skins, "shopItemsDatabaseSkins", ht ["items"].ToJson ());
				UpdateShopItems (ref shopItemDatabase.bank, "shopItemsDatabaseTiers", ht ["tiers"].ToJson ());

				Debug.Log ("Config loaded from server: " + www.text);
			} catch (System.Exception e) {
				Debug.LogError ("Cant parse config: " + e.Message);
			}
		}
	}
	
	void redirectWindowButtonClicked (string button) {
		// Unsubscribes on any button, so later alerts do not open the URL; only "Redirect" opens
		// the buy_url from the latest config.
		EtceteraAndroidManager.alertButtonClickedEvent -= redirectWindowButtonClicked;
		if (button == "Redirect") {
			Application.OpenURL (redirectUrl);
		}
	}
	
	/// <summary>
	/// Restores saved progress from the server. The reply must decode to a table with status "OK"
	/// and a data entry. The data is URL-unescaped, mirroring the escaping in
	/// PushPersistenceToServer, and then given to Persistence.FromJson. A network error, a bad
	/// reply or a failed import each call failedDelegate; null delegates are skipped.
	/// </summary>
	IEnumerator PopPersistenceFromServer (System.Action successDelegate, System.Action failedDelegate) {
		string url = string.Format ("http://client.game-service.example/eggpunch/?c=get&udid={0}&app_id={1}&rand={2}&device_type={3}", SystemInfo.deviceUniqueIdentifier, NSMainBundleBinding.getBundleIdentifier (), Mathf.FloorToInt (UnityEngine.Random.value * 1000), WWW.EscapeURL(SystemInfo.deviceModel));
		WWW www = new WWW (url);
		
		Debug.Log ("Load persistence from server: " + url);
		yield return www;
		
		if (www.isDone && www.error == null) {
			Hashtable fromServer = MiniJSON.jsonDecode(www.text) as Hashtable;
			
			if (fromServer != null && fromServer.ContainsKey ("status") && fromServer ["status"].ToString () == "OK" && fromServer.ContainsKey ("data")) {
				string persistance = WWW.UnEscapeURL (fromServer ["data"].ToString ());
				Debug.Log ("Persistence loaded from server: " + persistance);
				if (Persistence.FromJson (persistance)) {
					if (successDelegate != null) {
						successDelegate ();
					}
				} else {
					if (failedDelegate != null) {
						failedDelegate ();
					}
				}
			} else {
				if (failedDelegate != null) {
					failedDelegate ();
				}
			}
		} else {
			if (failedDelegate != null) {
				failedDelegate ();
			}
		}
	}
	
	IEnumerator PushPersistenceToServer () {
		string url = string.Format ("http://client.game-service.example/eggpunch/?c=put&udid={0}&app_id={1}&rand={2}&device_type={3}", SystemInfo.deviceUniqueIdentifier, NSMainBundleBinding.getBundleIdentifier (), Mathf.FloorToInt (UnityEngine.Random.value * 1000), WWW.EscapeURL(SystemInfo.deviceModel));
		WWWForm postData = new WWWForm ();
		string pushData = Persistence.ToJson (shopItemDatabase);
		// Escaped before posting; PopPersistenceFromServer unescapes the data it reads back.
		postData.AddField ("data", WWW.EscapeURL (pushData));
		WWW www = new WWW (url, postData);
		
		Debug.Log ("Save persistence to server: " + pushData);
		yield return www;
		
		if (www.isDone && www.error == null) {
			Debug.Log ("Persistence saved to server");
		} else {
			Debug.LogError ("Cant save persistence to server");
		}
	}
	
	IEnumerator FireEventBuyToServer (string uniqueIdentificator, string receipt) {
		// Only the receipt's length is sent, not the receipt itself; the reply is not checked.
		string url = string.Format ("http://client.game-service.example/eggpunch/?c=purchased&udid={0}&app_id={1}&rand={2}&device_type={3}&tier={4}&receipt_len={5}", SystemInfo.deviceUniqueIdentifier, NSMainBundleBinding.getBundleIdentifier (), Mathf.FloorToInt (UnityEngine.Random.value * 1000), WWW.EscapeURL(SystemInfo.deviceModel), uniqueIdentificator, receipt.Length);
		WWW www = new WWW (url);
		yield return www;
		Debug.Log ("Event fired to server");
	}
	
	void GameCenterReportScoreFailed (string leaderboardId) {
		Debug.Log ("GameCenterReportScoreFailed: " + leaderboardId);
	}

	/// <summary>
	/// The leaderboard id's last three digits name a 1-based tier, and every level in that tier is
	/// marked as sent; indexes at or beyond the tier count are ignored.
	/// </summary>
	void GameCenterReportScoreFinished (string leaderboardId) {
		Debug.Log ("GameCenterReportScoreFinished: " + leaderboardId);
		int tierIndex;
		if (GetTierIndexFromLeaderboardId (leaderboardId, out tierIndex)) {
			if (tierIndex < DataScript.Tiers.Count) {
				DataScript.TierInfo tierInfo = DataScript.GetTierInfo (tierIndex);
				for (int levelIndex = 0; levelIndex < tierInfo.levels.Count; levelIndex++) {
					Persistence.MarkScoreAsSentToGC (tierIndex, levelIndex);
				}
			}
		}
	}

	void GameCenterReportAchievementFinished (string achievementId) {
		Debug.Log ("GameCenterReportAchievementFinished: " + achievementId);
		Achievements.MarkAchievementAsSentToGameCenter (achievementId);
	}

	void GameCenterReportAchievementFailed (string achievementId) {
		Debug.Log ("GameCenterReportAchievementFailed: " + achievementId);
	}
	
	void AskForReview () {
		EtceteraAndroid.askForReview (5, 0, 24, "Please rate Egg Punch", "Please take the time to rate Egg Punch in Market", "market://details?id=" + NSMainBundleBinding.getBundleIdentifier ());
	}
	
	// fields
	static DirectorScript instance;
	DataScript.LevelInfo currentLevel;
	float elapsedFadeTime;
	FadeMode fadeMode;
	float pendingFadeOutTime;
	FadeMode musicFade;
	ShopItemDatabase shopItemDatabase;
	bool showTiersAfterIntro;
	bool shouldGoToBank;
	/// <summary>
	/// The top entry is the scene being shown or about to load; FadingEnded loads whatever is on
	/// top when the fade out ends.
	/// </summary>
	List<string> sceneStack = new List<string> ();
	bool didRetry = false;
	/// <summary>
	/// Set when a fade crosses between a level and a non-level scene; it blocks new FadeToScene
	/// calls until LoadWithLoadScreen clears it.
	/// </summary>
	bool loadingScreenPending = false;
	bool IsMatchInitiator { get; set; }
	int cachedBadgeCount;
	bool showAds;

	/// <summary>
	/// Pushes the erased state so the server copy matches it; Awake fetches that copy on the next
	/// start because no feathers are unlocked.
	/// </summary>
	void ResetProgress () {
		Persistence.EraseAll ();
		SavePersistenceToServer ();
	}
	
	public void SavePersistenceToServer () {
		StartCoroutine (PushPersistenceToServer ());
	}
	
	public void FadeToScene( string sceneName ) {
		FadeToScene (sceneName, 0.2f, 0.2f, Color.black, true, false);
	}

	public void FadeToScene( string sceneName, bool clearStack) {
		FadeToScene (sceneName, 0.2f, 0.2f, Color.black, clearStack, false);
	}
	
	/// <summary>
	/// fadeIn is the length of the darkening before the load, and fadeOut is the length of the
	/// brightening after it. Calls made while a fade runs or a load screen is pending are dropped,
	/// not queued. The target is pushed onto the stack, and it is loaded once FixedUpdate finishes
	/// the fade out.
	/// </summary>
	public void FadeToScene( string sceneName, float fadeIn, float fadeOut, Color color, bool clearStack, bool avoidLoadScreen) {
		if (fadeMode != FadeMode.None || loadingScreenPending) {
			return;
		}
		
		if (clearStack) {
			sceneStack.Clear();
		}

		FlurryWrapper.logEvent("FadeToScene: " + sceneName);
		System.GC.Collect();
		EnableFade( FadeMode.Out, fadeIn );
		sceneStack.Add( sceneName );
		pendingFadeOutTime = fadeOut;
		fadeColor = color;
		
		// there's lots of opportunities for this to get dirtied; I'd rather opt for the time spent to find any and fix them early before inheriting it
		if (Application.loadedLevelName != "FeatherSuit") {
			shouldGoToBank = false;
			focusOnShopItem = null;
		}
		
		// A pending feather suit part puts FeatherSuit above the requested scene, so it loads
		// first and the request waits beneath it for FadeToPreviousScene.
		if (Persistence.IsNewFeatherSuitPartPending ()) {
			sceneStack.Add("FeatherSuit");
		}

		// The load screen is used only when exactly one side is a level: LevelSelect to a level is
		// false against true, so it is pending; one level to the next is true against true, so the
		// load is direct. The target is the stack top, which may be FeatherSuit.
		bool levelWeAreLoadingIsALevel = DataScript.GetLevelInfo(Application.loadedLevelName) != null;
		bool levelWeAreGoingTo = DataScript.GetLevelInfo(sceneStack[sceneStack.Count - 1]) != null;

		if (avoidLoadScreen) {
			loadingScreenPending = false;
		} else {
			loadingScreenPending = levelWeAreLoadingIsALevel != levelWeAreGoingTo;
		}
	}
	
	public void FadeToPreviousScene() {
		FadeToPreviousScene (0.2f, 0.2f, Color.black);
	}
	
	/// <summary>
	/// Pops the current scene and fades back to the one beneath, falling back to MainMenuWithEgg
	/// when the stack empties. This checks only fadeMode and never sets loadingScreenPending, so
	/// going back always loads directly.
	/// </summary>
	public void FadeToPreviousScene(float fadeIn, float fadeOut, Color color) {
		if ( fadeMode != FadeMode.None ) {
			return;
		}

		sceneStack.RemoveAt (sceneStack.Count-1);
		if (sceneStack.Count == 0) {
			sceneStack.Add("MainMenuWithEgg");
		}
		var scene = sceneStack [sceneStack.Count - 1];
		
		// restart our menu music if appropriate
		if (audio.clip != menuMusic ) {
			if (scene == "MainMenuWithEgg" || scene == "LevelSelect" || scene == "TierSelect" || scene == "Shop") {
				StartMenuMusic( FadeMode.In);
			}
		}
		
		FlurryWrapper.logEvent("FadeToPreviousScene: " + scene);
		System.GC.Collect();
		EnableFade( FadeMode.Out, fadeIn  );
		pendingFadeOutTime = fadeOut ;
		fadeColor = color;
		
		// there's lots of opportunities for this to get dirtied; I'd rather opt for the time spent to find any and fix them early before inheriting it
		if (Application.loadedLevelName != "FeatherSuit") {
			shouldGoToBank = false;
			focusOnShopItem = null;
		}
	}

	/// <summary>
	/// With None the clip plays at once at full volume; with In it is only assigned, and
	/// FixedUpdate starts it on the first step of the next fade in.
	/// </summary>
	public void StartMenuMusic( FadeMode mode) {
		audio.clip = menuMusic;
		musicFade = mode;
		if (mode == FadeMode.None) {
			audio.volume = 1;
			audio.Play();
		}
	}

	/// <summary>
	/// Resolves the asset name and then looks up the level again by name through the string
	/// overload.
	/// </summary>
	public void GotoLevel (int tier, int level) {
		GotoLevel(DataScript.GetLevelInfo(tier, level).assetName);
	}

	public void GotoLevel ( DataScript.LevelInfo level ) {
		// Music fades out with the screen and is stopped and cleared when the following fade in
		// ends.
		musicFade = FadeMode.Out;
		currentLevel = level;
		LoadCurrentLevel ();
		// This runs after LoadCurrentLevel and overrides the value it computed, so entering a
		// level through GotoLevel always leaves DidRetry false.
		didRetry = false;
	}

	public void GotoLevel ( string sceneName ) {
		GotoLevel(DataScript.GetLevelInfo(sceneName));
	}

	private void EnableFade( FadeMode mode, float time ) {
		fadeSheet.enabled = true;
		fadeMode = mode;
		elapsedFadeTime = 0;
		fadeTotalTime = time;
		// FixedUpdate waits while firstFrame is true until OnRenderObject clears it, so fade
		// timing starts after a frame is drawn.
		firstFrame = true;
	}

	/// <summary>
	/// Setting fadeMode to None stops FixedUpdate from changing the sheet during the async load, so
	/// the sheet keeps its last colour under the load screen. Once the load completes, the blink
	/// text is hidden, the fade in starts, and the pending flag is cleared so navigation works
	/// again.
	/// </summary>
	IEnumerator LoadWithLoadScreen( string name ) {
		fadeMode = FadeMode.None;
		loadScreenRoot.gameObject.SetActiveRecursively (true);
		AsyncOperation async = Application.LoadLevelAsync(name);
		yield return async;	
		loadBlinktext.gameObject.SetActiveRecursively (false);
		EnableFade (FadeMode.In, pendingFadeOutTime);
		loadScreenRoot.gameObject.SetActiveRecursively (false);
		loadingScreenPending = false;
	}

	public void FadingEnded () {
		if ( sceneStack.Count > 0 && !String.IsNullOrEmpty( sceneStack[sceneStack.Count - 1] ) ) {
			if ( loadingScreenPending ) {	
				StartCoroutine( LoadWithLoadScreen( sceneStack[ sceneStack.Count - 1 ] ) );
			} else {	
				// The direct path starts the fade in at once; because firstFrame is set again, it
				// waits until a frame of the new scene renders.
				Application.LoadLevel(sceneStack[ sceneStack.Count - 1 ]);
				EnableFade( FadeMode.In, pendingFadeOutTime );
			}
		}
	}

	/**
	 * Ugly but necessary. This deftly makes the first frame seem to happen after a round of
	 * drawing, so our fading doesn't happen until 
	 **/
	void OnRenderObject () {
		firstFrame = false;
	}
	
	// fading
	#region Fading
	
	bool firstFrame = true;
	float fadeTotalTime = 1f;
	Color fadeColor = new Color(1,1,1,1);
	
	#endregion

	/// <summary>
	/// For a fade out, kAlpha is computed before elapsed time grows. With fadeTotalTime 0.2 and
	/// 0.02 second steps, FadingEnded is first called around the twelfth step, when kAlpha passes
	/// 1. The sheet's alpha is kAlpha times 0.5, so at its darkest it covers the screen only about
	/// halfway, and fadeColor's own alpha is ignored.
	/// </summary>
	public void FixedUpdate () {
		if (!Application.isPlaying) {
			return;
		}

		if (firstFrame)
			return;

		if (fadeMode == FadeMode.Out) {
			float kAlpha = elapsedFadeTime / fadeTotalTime;
			fadeSheet.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, kAlpha * 0.5f);
			elapsedFadeTime += Time.deltaTime;
			if (kAlpha > 1f) {
				FadingEnded();
			}
			if (musicFade == FadeMode.Out) {
				// Volume falls as the screen darkens, reaching about 0 when the scene loads.
				audio.volume = 1f - kAlpha;
			}
		} else if (fadeMode == FadeMode.In) {
			float kAlpha = 1 - elapsedFadeTime / fadeTotalTime;
			if (audio.clip != null && musicFade == FadeMode.In) {
				audio.volume = 1;
				audio.Play();
				musicFade = FadeMode.None;
			}
			fadeSheet.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, kAlpha * 0.5f);
			elapsedFadeTime += Time.deltaTime;
			// Stopping and clearing the clip here means the next menu screen sees audio.clip
			// differ from menuMusic and restarts the menu music.
			if (kAlpha < 0f) {
				fadeMode = FadeMode.None;
				if (musicFade == FadeMode.Out && audio.clip != null) {
					audio.Stop();
					audio.clip = null;
					musicFade = FadeMode.None;
				}
			}
		} else if (fadeMode == FadeMode.None) {
			// no need to do anything
		}
	}

	float deltaRealTime;
	float lastRealTime;
	
	public void Update () {
		float newRealTime = Time.realtimeSinceStartup;
		// On the first call lastRealTime is 0, so the raw delta is the time since startup, and the
		// cap keeps it at 0.5.
		deltaRealTime = Mathf.Min(newRealTime - lastRealTime, 0.5f);
		lastRealTime = newRealTime;
	}

	/// <summary>
	/// Moves to the next level in the current tier, or to tier select after the tier's last level;
	/// in the lite build, finishing tier 0 also sets the lite completion flag.
	/// </summary>
	public void NextLevel () {
		DataScript.TierInfo tierInfo = DataScript.Tiers[currentLevel.tierIndex];
		int nextLevelIndex = currentLevel.levelIndex + 1;
		if (nextLevelIndex < tierInfo.levels.Count) {
			GotoLevel(currentLevel.tierIndex, nextLevelIndex);
		} else {
			if (AppConfig.IS_LITE && currentLevel.tierIndex == 0) {
				TierSelectController.CompleteLite = true;
			}
			ShowTierSelect();
		}
	}

	public void LoadCurrentLevel () {
		// FixedUpdate does not run while timeScale is 0, so without this reset a fade started from
		// a paused game would never advance.
		Time.timeScale = 1;
		if (currentLevel == null) {
			didRetry = false;
			FadeToScene(Application.loadedLevelName);
		} else {
			// didRetry is true when the level is already the loaded scene, as when replaying it.
			didRetry = currentLevel.assetName == Application.loadedLevelName;
			FadeToScene(currentLevel.assetName);
		}
	}

	public void ShowLevelSelect () {
		ShowLevelSelect (CurrentSelectedTier);
	}
	
	public void LoadShopAndFocusOnItem (ShopItemDatabase.ShopItem focusOnShopItem) {
		FadeToScene ("Shop", 0.1f, 0.1f, Color.black, false, true);
		// Set after FadeToScene, which clears focusOnShopItem when leaving any scene but
		// FeatherSuit.
		this.focusOnShopItem = focusOnShopItem;
	}
	
	public void GotoBank () {
		FadeToScene ("Shop", 0.1f, 0.1f, Color.black, false, false);
		// Set after FadeToScene for the same reason, since that call resets shouldGoToBank.
		shouldGoToBank = true;
	}
	
	public void ShowLevelSelect (int tierIndex) {
		if (audio.clip != menuMusic ) {
			StartMenuMusic( FadeMode.In );
		}
		CurrentSelectedTier = tierIndex;
		FadeToScene ("LevelSelect");
	}

	/// <summary>
	/// When the intro has not been seen, TierSelect sits under StoryIntro and clearStack is false,
	/// so leaving the intro goes back to tier select while the music fades out.
	/// </summary>
	public void ShowTierSelectOrIntro () {
		if( Persistence.HasIntroBeenSeen() ) {
			ShowTierSelect();
		} else {
			musicFade = FadeMode.Out;
			sceneStack.Clear();
			sceneStack.Add("TierSelect");
			FadeToScene("StoryIntro", false );
		}
	}

	public void CloseIntro() {
		if (showTiersAfterIntro) {
			ShowTierSelect();
		} else {
			LoadMainMenu ();
		}
	}

	public void ShowTierSelect () {
		if (audio.clip != menuMusic ) {
			StartMenuMusic( FadeMode.In );
		}
		FadeToScene ("TierSelect");
	}

	public void CloseShop () {
		FadeToPreviousScene (0.2f, 0.2f, Color.black);
	}

	public void LoadShop () {
		FadeToScene ("Shop", 0.2f, 0.2f, Color.black, false, false);
	}
	
	/// <summary>
	/// Leaves the stack as LevelSelect then Shop, so CloseShop returns to level select; the load
	/// screen is skipped.
	/// </summary>
	public void LoadShopAndStackLevelSelect () {
		sceneStack.Clear ();
		sceneStack.Add ("LevelSelect");
		FadeToScene ("Shop", 0.2f, 0.2f, Color.black, false, true);
	}

	public void LoadShopFocusOnItemAndStackLevelSelect (ShopItemDatabase.ShopItem focusOnShopItem) {
		sceneStack.Clear();
		sceneStack.Add ("LevelSelect");
		FadeToScene ("Shop", 0.1f, 0.1f, Color.black, false, true);
		this.focusOnShopItem = focusOnShopItem;
	}
	
	public void LoadIntro () {
		musicFade = FadeMode.Out;
		showTiersAfterIntro = false;
		FadeToScene ("StoryIntro");
	}

	/// <summary>
	/// The request URL is built from the system language name and a fixed version number of 1.
	/// </summary>
	IEnumerator LoadNewsFromServer () {
		string language = Application.systemLanguage.ToString ();
		int version = 1;
		string url = string.Format ("http://api.game-service.example/egg_punch/news/{0}/v{1}", language, version);
		
		Debug.Log ("Loading news from server...");
		WWW www = new WWW (url);
		yield return www;
		
		Debug.Log ("News loaded from server: " + www.text);
		// A failed request keeps the news already stored.
		News.Update (www.error == null ? www.text : PlayerPrefs.GetString (News.PLAYERPREFS_NEWS, string.Empty));
	}
	
	public void LoadOptions () {
		FadeToScene ("Options");
	}

	public void LoadNews () {
		StartCoroutine (LoadNewsFromServer ());
	}

	/// <summary>
	/// BadgeCount returns this cached count, which the code here only ever resets to 0.
	/// </summary>
	public void ClearNewsBadge () {
		cachedBadgeCount = 0;
	}
	
	public void LoadMainMenu () {
		// restart our menu music if appropriate
		if( audio.clip != menuMusic ) {
			StartMenuMusic( FadeMode.In );
		}
		FadeToScene("MainMenuWithEgg");
	}
	
	public void LoadFeatherSuit() {
		FadeToScene( "FeatherSuit", false );
	}

	public string CurrentLevelName {
		get {
			return Application.loadedLevelName;
		}
	}

	string redirectUrl = string.Empty;

	public void LaunchGameCenterApp () {
	}

	/// <summary>
	/// True only when the score service is initialized and a user is logged in; with allowPrompts
	/// set, a logged-out user gets the dashboard to sign in. The reporting methods pass false so no
	/// UI appears.
	/// </summary>
	public bool IsGameCenterReady (bool allowPrompts) {
		if (OpenFeintFacade.isInitialized ()) {
			if (OpenFeintFacade.isUserLoggedIn ()) {
				return true;
			}
			Debug.Log ("OpenFeint Player was not authenticated");
			if (allowPrompts) {
				OpenFeintFacade.OpenDashboard ();
			}
		} else {
			Debug.Log ("OpenFeint not available on device");
		}
		return false;
	}

	void LaunchGameCenterButtonClicked (string button) {
		if (button == "Yes") {
			LaunchGameCenterApp ();
		}
	}
	
	public void ShowGameCenterLeaderboards () {
		if (IsGameCenterReady (true)) {
			OpenFeintFacade.LaunchLeaderboards();
		}
	}
	
	public void ShowGameCenterLeaderboardForCurrentLevel () {
		if (IsGameCenterReady (true)) {
			OpenFeintFacade.LaunchDashboardWithLeaderboardID(AppConfig.GET_LEADERBOARD_ID (currentLevel.tierIndex));
		}
	}

	public void ShowGameCenterAchievements () {
	}

	/// <summary>
	/// Parses the id's last three characters as a 1-based tier, so an id ending in "002" gives
	/// tierIndex 1. The id needs at least three characters, and a non-numeric ending returns false.
	/// </summary>
	public static bool GetTierIndexFromLeaderboardId (string leaderboardId, out int tierIndex) {
		bool result = int.TryParse (leaderboardId.Substring (leaderboardId.Length - 3), out tierIndex);
		if (result) {
			tierIndex = tierIndex - 1;
		}
		return result;
	}
	
	public GameObject InstantiateShopOverlay () {
		return Instantiate(ShopOverlayPrefab) as GameObject;
	}

	/// <summary>
	/// Sums each level's best score and ORs the pending flags; best scores 120, 0 and 80 with only
	/// the second pending give 200 and true.
	/// </summary>
	void GetTierScore (int tierIndex, out int tierScore, out bool pendingUploadToGC) {
		tierScore = 0;
		pendingUploadToGC = false;
		DataScript.TierInfo tierInfo = DataScript.GetTierInfo (tierIndex);
		for (int levelIndex = 0; levelIndex < tierInfo.levels.Count; levelIndex ++) {
			Persistence.ScoreStatus scoreStatus = Persistence.GetScoreStatus(tierIndex, levelIndex);
			tierScore += scoreStatus.bestScore;
			pendingUploadToGC = pendingUploadToGC | scoreStatus.pendingUploadToGC;
		}
	}

	public void ReportScore (int tierIndex) {
		ReportScore (tierIndex, true);
	}

	/// <summary>
	/// Submits only when some level in the tier is pending; marking levels as sent happens in
	/// GameCenterReportScoreFinished, not here.
	/// </summary>
	public void ReportScore (int tierIndex, bool reportOverall) {
		if (!IsGameCenterReady (false)) {
			return;
		}
		int tierScore;
		bool pendingUploadToGC;
		GetTierScore (tierIndex, out tierScore, out pendingUploadToGC);
		if (pendingUploadToGC) {
			Debug.Log("ReportScore: " + AppConfig.GET_LEADERBOARD_ID (tierIndex) + "=" + tierScore);
			OpenFeintFacade.SubmitScore (AppConfig.GET_LEADERBOARD_ID (tierIndex),tierScore);
			if (reportOverall) {
				ReportOverallScore ();
			}
		}
	}

	public void ReportAnyPendingScores () {
		Debug.Log ("ReportAnyPendingScores");
		if (!IsGameCenterReady (false)) {
			return;
		}
		for (int tierIndex = 0; tierIndex < DataScript.Tiers.Count; tierIndex++) {
			// Passing false avoids submitting the overall total once for every tier.
			ReportScore (tierIndex, false);
		}
	}

	/// <summary>
	/// The total adds every tier's score, whether or not it is pending.
	/// </summary>
	void ReportOverallScore () {
		if (!IsGameCenterReady (false)) {
			return;
		}
		int overallScore = 0;
		for (int tierIndex = 0; tierIndex < DataScript.Tiers.Count; tierIndex++) {
			int tierScore;
			bool pendingUploadToGC;
			GetTierScore (tierIndex, out tierScore, out pendingUploadToGC);
			overallScore += tierScore;
		}
		Debug.Log("ReportScore: " + AppConfig.GET_LEADERBOARD_ID (99) + "=" + overallScore);
		OpenFeintFacade.SubmitScore (AppConfig.GET_LEADERBOARD_ID (99), overallScore);
	}
	
	public void ReportAchievement (string id, float pct) {
	}
	
	public void ReportAnyPendingAchievements () {
	}
	
	public void FireEventBuy (string uniqueIdentificator, string receipt) {
		StartCoroutine (FireEventBuyToServer (uniqueIdentificator, receipt));
	}

	public void BuyFull () {
		// Progress is pushed to the server before the store page for the full version opens.
		SavePersistenceToServer ();
		Application.OpenURL ("market://details?id=" + AppConfig.MARKET_FULL_ID);
	}
	
	/// <summary>
	/// The setter also stores the flag in PlayerPrefs, but the getter reads only the field.
	/// </summary>
	public bool ShowAds {
		get {
			return showAds;
		}
		private set {
			PlayerPrefs.SetInt ("__showAds__", value ? 1 : 0);
			showAds = value;
		}
	}

#region Events
	public int BadgeCount {
		get {
			return cachedBadgeCount;
		}
	}

	public bool DidRetry {
		get {
			return didRetry;
		}
	}
	
	/// <summary>
	/// True while the load screen is up: during start-up until CompletePrepareApplication, and
	/// during LoadWithLoadScreen.
	/// </summary>
	public bool IsLoadingScene {
		get {
			return loadScreenRoot.active;
		}
	}

	/// <summary>
	/// Holds until a later fade starts from a scene other than FeatherSuit.
	/// </summary>
	public bool ShouldGoToBank {
		get {
			return shouldGoToBank;
		}
	}

	public ShopItemDatabase.ShopItem FocusOnShopItem { // shop item to focus on
		get {
			return focusOnShopItem;
		}
	}

	ShopItemDatabase.ShopItem focusOnShopItem;
	
#endregion events
}
