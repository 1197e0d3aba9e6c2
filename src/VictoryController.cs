/*
 * Runs the level-complete screen as a step counter advanced by OnAction or a TargetReached
 * message. The steps are: a sound, the points meter, the meter score moving into the rolling
 * score, feathers added one by one with their bonus, then stars, buttons and an optional shop
 * offer. Update shows coins as those held before this game plus the rolling score converted at one
 * of two rates. The Facebook and Twitter posts report the same score plus feather bonus, and their
 * login and dialog results arrive through event handlers that are removed on completion or on
 * destroy. Without a GameScript instance, fixed fallback values are used.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class VictoryController : MonoBehaviour {
	public NumberRoller scoreText;
	public TextMesh coinText;
	public HudPointMeter pointsMeter;
	public UIVictoryFeather feathers;
	public Transform buttonsRoot;
	public GameObject newHighScore;
	public List<GameObject> stars;
	public AudioClip featherSound;
	public AudioClip allFeathersBonus;
	public GameObject twitterButton;
	public GameObject gcButton;
	public GameObject ofButton;
	public UIShopItem shopItem;
	ShopItemDatabase.ShopItem itemToShow;
	public GameObject shopDialog;
	
	public bool testShopDialog = false;
	public int testMedal = 2;
	
	float timeToNextFeather;
	int state;
	float currentNumber;
	int coinsBeforeEarning;
	
	int targetNumber;
	
	int numFeathers;
	float delayTimer;
	
	int scoreBeforeFeatherBonus;
	// Use this for initialization
	void Start () {
		// OnAction raises this before acting, so the first action runs step 0.
		state = -1;
		stars[0].SetActiveRecursively(false);
		stars[1].SetActiveRecursively(false);
		stars[2].SetActiveRecursively(false);
		
		// Without a GameScript the screen uses 2000 points, 3 feathers out of 3 and no coins
		// earned.
		scoreBeforeFeatherBonus = GameScript.Instance != null ? GameScript.Instance.PointsAsResource : 2000;
		numFeathers = GameScript.Instance != null ? GameScript.Instance.CurrentPlayer.collectedFeathers.Count : 3;
		// E.g. 500 coins held with 120 earned this game gives 380, the count Update starts from.
		coinsBeforeEarning = Persistence.GetMoney() - (GameScript.Instance != null ? GameScript.Instance.CurrentPlayer.coinsEarned : 0);
		
		feathers.gameObject.SetActiveRecursively(false);
		
		// Set while the feathers object is inactive, so its bonus label stays hidden.
		feathers.Count = 0;
		feathers.Total = GameScript.Instance != null ? GameScript.Instance.TotalFeathers : 3;
		
		pointsMeter.SetVisible(false);
		buttonsRoot.gameObject.SetActiveRecursively(false);
		
		pointsMeter.Reset(scoreBeforeFeatherBonus);
		// The meter and the rolling score move at the same speed.
		pointsMeter.speed = 1000;
		scoreText.speed = pointsMeter.speed;
		
		// Wait after the last feather before the buttons appear, counted down by DeltaRealTime.
		delayTimer = 2.0f;
		
		newHighScore.SetActiveRecursively(false);
		shopDialog.SetActiveRecursively(false);
		
		PrepareShopItem();
	}
	
	/// <summary>
	/// Picks a random item from the best affordable locked items. Unless testShopDialog is set, the
	/// offer is kept only when the saved countdown was 0 or less, and the countdown then restarts
	/// at 5; otherwise it is stored one lower. E.g. starting from 5, five victories with an item
	/// pass without an offer and the sixth shows one. The countdown only moves when an item was
	/// found.
	/// </summary>
	void PrepareShopItem() {
		int coins = Persistence.GetMoney();
		
		List<ShopItemDatabase.ShopItem> items = DirectorScript.Instance.ShopItemDatabase.GetBestAffordableLockedItems(coins);		
		itemToShow = null;
		if(items != null && items.Count > 0) {
			itemToShow = items[UnityEngine.Random.Range(0,items.Count)];
		}
		
		if(!testShopDialog && itemToShow != null) {
			int timesLeft = Persistence.GetTimesLeftBeforeShopAttract();
			Persistence.SetTimesLeftBeforeShopAttract(timesLeft-1);
			if(timesLeft <= 0) {
				Persistence.SetTimesLeftBeforeShopAttract(5);
			}
			else {
				itemToShow = null;
			}
		}
	}
	
	void LoadShopForFeatuerdItem() {
		string itemId = itemToShow != null ? itemToShow.uniqueIdentifier : "nil";
		FlurryWrapper.logEvent("Victory shop attractor tapped: " + itemId);
		DirectorScript.Instance.LoadShopFocusOnItemAndStackLevelSelect(itemToShow);
	}
	
	void TargetReached(GameObject obj) {
		OnAction(ActionType.Default);
	}
	
	// Update is called once per frame
	void Update () {
		
		// Without a GameScript the new-best conversion rate is used.
		bool isBest = GameScript.Instance != null ? GameScript.Instance.CurrentPlayer.newBest : true;
		
		if(isBest) {
			coinText.text = (coinsBeforeEarning + (scoreText.Current / SinglePlayerLogic.COIN_CONVERSION_RATE)).ToString();
		}
		else {
			coinText.text = (coinsBeforeEarning + (scoreText.Current / SinglePlayerLogic.COIN_CONVERSION_RATE_POOR)).ToString();
		}
		
		if(state == 3) {
			// Show feathers, one by one
			if(timeToNextFeather <= 0) {
				if(feathers.Count >= numFeathers) {
					// Once all collected feathers are shown, the rolling score aims at the
					// pre-bonus score plus the feather bonus; with no feathers this happens at
					// once.
					scoreText.target = scoreBeforeFeatherBonus + SinglePlayerLogic.CalcFeatherBonus(feathers.Count,feathers.Total);
					if(delayTimer > 0) {
						delayTimer -= DirectorScript.Instance.DeltaRealTime;
						return;
					}
					// Advances to step 4, which activates buttonsRoot before it gets the same
					// action. Since state is then no longer 3, this block runs only once.
					OnAction(ActionType.Default);
					buttonsRoot.SendMessage("OnAction", ActionType.Default);					
					audio.Play();
					newHighScore.SetActiveRecursively(isBest);
					return;
				}
				
				timeToNextFeather = 0.2f;
				audio.PlayOneShot(featherSound);
				feathers.Count++;
				// An extra sound plays when every feather in the level was collected.
				if(feathers.Count == feathers.Total) {
					audio.PlayOneShot(allFeathersBonus);
				}
			}
			timeToNextFeather -= DirectorScript.Instance.DeltaRealTime;
		}
	}
	
	void OnAction(ActionType a) {
		state++;
		
		// Each part is visible only in its own steps: the meter in 1 and 2, the feathers in 3 and
		// the buttons in 4. Any step past 4 hides all of them.
		pointsMeter.gameObject.SetActiveRecursively(state > 0 && state <= 2);
		feathers.gameObject.SetActiveRecursively(state == 3);
		buttonsRoot.gameObject.SetActiveRecursively(state == 4);
		
		switch (state) {
			case 0:
				audio.Play();
				break;
			
			case 1:
				pointsMeter.SetVisible(true);
				break;
			
			case 2:
				// Hands the meter's score to the rolling score as its target and empties the
				// meter, so the points move from one display to the other.
				scoreText.target = pointsMeter.Score;
				pointsMeter.Score = 0;
				break;
			
			case 3:
				feathers.Count = 0;
				timeToNextFeather = 0.5f;
				break;
			
			case 4:
				if(GameScript.Instance != null) {
					int earnedStars = GameScript.Instance.CurrentPlayer.starsEarned;
					
					// At most one star object is shown, matching 1, 2 or 3 stars; any other count
					// shows none.
					stars[0].SetActiveRecursively(earnedStars == 1);
					stars[1].SetActiveRecursively(earnedStars == 2);
					stars[2].SetActiveRecursively(earnedStars == 3);
				}
				else {
					// testMedal must be 0, 1 or 2 to index the three stars.
					stars[testMedal].SetActiveRecursively(true);
				}
				
				// itemToShow is null unless PrepareShopItem kept an offer.
				shopDialog.SetActiveRecursively(itemToShow != null);
				if(itemToShow != null) {
					shopItem.Build(itemToShow);
				}
				bool showGC = true;
				if(twitterButton) {
					twitterButton.SetActiveRecursively(showGC);
				}
				
				if(gcButton) {
					gcButton.SetActiveRecursively(false);
				}
				
				if(ofButton) {
					ofButton.SetActiveRecursively(OpenFeintFacade.isInitialized());
				}
			break;
		}
	}
	
	void OnDestroy() {
		// A screen left while a login or post is pending no longer hears of it.
		FacebookLoginUnsubscribe();
		FacebookDialogUnsubscribe();
		TwitterLoginUnsubscribe();
	}
	
	// Facebook sharing
	void PostToFacebookPressed() {
		Debug.Log("Post to Facebook pressed");
		// Without a valid session, posting waits for the login result events; after a success
		// FacebookLoggedIn posts.
		bool loggedIn = FacebookAndroid.isSessionValid();
		if(!loggedIn) {
			FacebookLoginSubscribe();
			FacebookAndroid.showLoginDialog();	
		}
		else {
			PostToFacebook();	
		}
	}
	
	void PostToFacebook() {
		Dictionary<string,string> dialogParameters = new Dictionary<string, string>();
		dialogParameters["link"] = AppConfig.GAME_WEB_PAGE;
		dialogParameters["name"] = "Egg Punch";
		DataScript.TierInfo tier = DataScript.Tiers[DirectorScript.Instance.CurrentLevel.tierIndex];
		DataScript.LevelInfo level = DirectorScript.Instance.CurrentLevel;
		// Same total as the final rolling score target.
		int score = scoreBeforeFeatherBonus + SinglePlayerLogic.CalcFeatherBonus(feathers.Count,feathers.Total);
		dialogParameters["picture"] = tier.onlineImage;
    	dialogParameters["caption"] = "An awesome egg rolling game";
		dialogParameters["description"] = string.Format("I just got {0} feathers and a score of {1} on level {2}", feathers.Count, score, level.title);
		FacebookDialogSubscribe();
     	FacebookAndroid.showDialog("feed", dialogParameters);
	}
	
	void FacebookLoginSubscribe() {
		// Unsubscribing first keeps repeated presses from adding the same handlers twice, which
		// would run them twice per event.
		FacebookLoginUnsubscribe();
		FacebookAndroidManager.authDidSucceedEvent += FacebookLoggedIn;
		FacebookAndroidManager.authDidFailEvent += FacebookLoginFailed;
	}
	
	void FacebookLoginUnsubscribe() {
		FacebookAndroidManager.authDidSucceedEvent -= FacebookLoggedIn;
		FacebookAndroidManager.authDidFailEvent -= FacebookLoginFailed;
	}
	
	void FacebookLoggedIn() {
		// Each result handler unsubscribes first, so one login answer is handled only once.
		FacebookLoginUnsubscribe();
		PostToFacebook();
	}
	
	void FacebookLoginFailed(string error) {
		FacebookLoginUnsubscribe();
		EtceteraAndroid.showAlert("Facebook Login Failed", string.Format("It was not possible to log in to Facebook at this time ({0}). Please try again later.", error), "OK");	
	}
		
	void FacebookDialogSubscribe() {
		FacebookDialogUnsubscribe();
		FacebookAndroidManager.dialogDidSucceedEvent += FacebookDialogCompleted;
		FacebookAndroidManager.dialogDidFailEvent += FacebookDialogFailed;
		FacebookAndroidManager.dialogWasCancelledEvent += FacebookDialogDidntComplete;
	}
	
	void FacebookDialogUnsubscribe() {
		FacebookAndroidManager.dialogDidSucceedEvent -= FacebookDialogCompleted;
		FacebookAndroidManager.dialogDidFailEvent -= FacebookDialogFailed;
		FacebookAndroidManager.dialogWasCancelledEvent -= FacebookDialogDidntComplete;	
	}
	
	void FacebookDialogCompleted(string descr) {
		Debug.Log("Facebook dialog completed");
		FacebookDialogUnsubscribe();
	}
	
	void FacebookDialogFailed(string error) {
		Debug.Log("Facebook dialog failed: " + error);
		FacebookDialogUnsubscribe();
		string msg;
		// A null or empty error gives a message without the detail in parentheses.
		if(String.IsNullOrEmpty(error)) {
			msg = "It was not possible to post to Facebook at this time. Please try again later.";
		}
		else {
			msg = string.Format("It was not possible to post to Facebook at this time ({0}). Please try again later.", error);
		}
		
		EtceteraAndroid.showAlert("Facebook Posting Failed", msg, "OK");	
	}
	
	void FacebookDialogDidntComplete() {
		Debug.Log("Facebook dialog didnt complete");
		FacebookDialogUnsubscribe();
	}
	
	// Twitter sharing
	void PostToTwitterPressed() {
		Debug.Log("Post to Twitter pressed");

		// Same login-then-post flow as for Facebook, through the Twitter login events.
		if(!TwitterAndroid.isLoggedIn()) {
			TwitterLoginSubscribe();
			TwitterAndroid.showLoginDialog();
		}
		else {
			PostToTwitter();	
		}
	}
	
	void PostToTwitter() {
		Debug.Log("Post to Twitter process");
		
		DataScript.LevelInfo level = DirectorScript.Instance.CurrentLevel;
		int score = scoreBeforeFeatherBonus + SinglePlayerLogic.CalcFeatherBonus(feathers.Count,feathers.Total);
		string feedText = string.Format("I just got {0} feathers and {1} points on level {2} in the iOS game Egg Punch!", feathers.Count, score, level.title);
		
		TwitterAndroid.postUpdate(feedText);
	}
	
	void TwitterLoginSubscribe() {
		// As for Facebook, old handlers are removed before new ones are added, so only one of each
		// stays subscribed.
		TwitterLoginUnsubscribe();
		TwitterAndroidManager.loginDidSucceedEvent += TwitterLoggedIn;
		TwitterAndroidManager.loginDidFailEvent += TwitterLoginFailed;
	}
	
	void TwitterLoginUnsubscribe() {
		TwitterAndroidManager.loginDidSucceedEvent -= TwitterLoggedIn;
		TwitterAndroidManager.loginDidFailEvent -= TwitterLoginFailed;
	}
	
	void TwitterLoggedIn(string userName) {
		TwitterLoginUnsubscribe();
		PostToTwitter();
	}
	
	void TwitterLoginFailed(string error) {
		TwitterLoginUnsubscribe();
		EtceteraAndroid.showAlert("Twitter Login Failed", string.Format("It was not possible to log in to Twitter at this time ({0}). Please try again later.", error), "OK");	
	}
	
	void GameCenterPressed() {
		DirectorScript.Instance.ShowGameCenterLeaderboardForCurrentLevel();	
	}
}
