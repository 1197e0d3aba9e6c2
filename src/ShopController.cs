/*
 * Runs the shop screen, which has three tabs: skins sorted by coin price, extras, and coin bank
 * packs, each shown as a grid of cards across swipeable pages. Start picks the opening tab from
 * director state, and each ShowTab method rebuilds the grid through BuildItemsWithFocusItem.
 * currentTab stops a tab from being rebuilt while it is already shown, and it switches on the
 * bank-only behaviour. The bank tab first waits for a billing check on Android, or for a
 * two-second emulated wait on platforms other than Android and iPhone; Update builds the packs
 * when that timer runs out. Android purchases lock the tabs and back button until the store
 * answers, and newsletter signups swap the grid for a wait dialog; both end by rebuilding the
 * current tab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopController : MonoBehaviour
{
	/// <summary>
	/// Coins granted by SignupForFreeCoins and by a successful newsletter subscription.
	/// </summary>
	private const int COINS_FOR_SIGNUP = 25;
	private const int COINS_FOR_FLURRYCLIP = 15;
	
	/// <summary>
	/// Name of the analytics timed event started in Start and ended in OnDestroy, so it spans the
	/// shop's lifetime.
	/// </summary>
	private const string FLURRY_SHOP_SESSION_TIME = "Shop session time";
	
	public UIShopItem shopItemPrefab;
	public Vector3 cellSize = new Vector3(8,8);
	/// <summary>
	/// columns * rows is the number of cards per page; with the defaults that is 8.
	/// </summary>
	public int columns = 4;
	public int rows = 2;
	public GameObject bankWaitDialog;
	public GameObject progressIndicator;
	public GameObject backButton;
	public Transform itemsRoot;
	public GameObject tab1;
	public GameObject tab2;
	public GameObject tab3;
	/// <summary>
	/// Index of the shown tab: 0 skins, 1 extras, 2 bank, -1 none. The ShowTab methods return early
	/// when it already matches.
	/// </summary>
	public int currentTab;
	
	/// <summary>
	/// Result of the Android billing check; it only means something once billingSupportedChecked is
	/// true.
	/// </summary>
	private Boolean billingSupported;
	private Boolean billingSupportedChecked;
	/// <summary>
	/// Countdown in seconds. When it crosses zero in Update while the bank tab is shown, the bank
	/// packs are built. Zero means idle.
	/// </summary>
	private float emulateWaitTimer = 0;
	private float pageSize = 48;
	
	public PageSwiper pageSwiper;
	public Texture2D chickenDollars;
	public TextMesh bankWaitText;
	public GameObject newsletterButtonPrefab;
	public GameObject flurryClipsButtonPrefab;
	
	void Start ()
	{
		// Integer math scales the page width by the screen's width-to-height ratio against
		// 480x320. 480x320 and 960x640 both give 48, and 1136x640 gives 56 after truncation.
		pageSize = 48 * Screen.width * 320 / Screen.height / 480;
		
		FlurryWrapper.logEvent(FLURRY_SHOP_SESSION_TIME, true);
		// The wait dialog and template objects start hidden, so only the clones made by
		// CreateUIShopItem appear.
		bankWaitDialog.SetActiveRecursively(false);
		newsletterButtonPrefab.SetActiveRecursively(false);
		shopItemPrefab.gameObject.SetActiveRecursively(false);
		// Reset to -1 so the first ShowTab call below is not skipped by its guard.
		currentTab = -1;
		
		// A bank request opens the bank tab. Otherwise a focus item opens the tab that holds its
		// type, and any other type falls back to the skins tab with a warning.
		if (DirectorScript.Instance.ShouldGoToBank)
		{
			ShowTab3();
		}
		else
		{
			ShopItemDatabase.ShopItem focusItem = DirectorScript.Instance.FocusOnShopItem;
			
			if (focusItem != null)
			{
				if (focusItem.type == ShopItemDatabase.ShopItemType.Skin)
				{
					ShowTab1WithFocusItem(focusItem);
				}
				else if (focusItem.type == ShopItemDatabase.ShopItemType.UnlockInLevels )
				{
					ShowTab2WithFocusItem(focusItem);
				}
				else
				{
					Debug.LogWarning("Unhandled focus shop item type: " + focusItem.type);
					ShowTab1();
				}
			}
			else
			{
				ShowTab1();
			}
		}
	}
	
	void OnDestroy()
	{
		FlurryWrapper.endTimedEvent(FLURRY_SHOP_SESSION_TIME);
		// The billing event is static, so the handler is removed to keep it from calling into a
		// destroyed shop.
		BillingEventsUnsubscribe();
	}
	
	void ShowTab1()
	{
		ShowTab1WithFocusItem(null);
	}
	
	/// <summary>
	/// Does nothing if this tab is already current; RebuildCurrentTab clears currentTab to force a
	/// rebuild.
	/// </summary>
	void ShowTab1WithFocusItem(ShopItemDatabase.ShopItem focusItem)
	{
		if (currentTab == 0) return;
		currentTab = 0;
		// Leaving the bank stops its pending timer, its wait dialog and its billing-check
		// subscription.
		CancelBank();
		
		// Sorting a copy leaves the database's skin order untouched. List.Sort is unstable, so
		// skins with equal coin prices may appear in any order.
		List<ShopItemDatabase.ShopItem> itemList = new List<ShopItemDatabase.ShopItem>(DirectorScript.Instance.ShopItemDatabase.skins);
		
		itemList.Sort(delegate(ShopItemDatabase.ShopItem a, ShopItemDatabase.ShopItem b){
					  if (a.coins < b.coins) return -1;
					  if (a.coins > b.coins) return 1;
					  return 0; 
					  } );
		
		BuildItemsWithFocusItem(itemList, focusItem);
		// The selected tab gets State1 and the others get State0; ShowTab2 and ShowTab3 do the
		// same for their own tab.
		tab1.BroadcastMessage("OnAction", ActionType.State1);
		tab2.BroadcastMessage("OnAction", ActionType.State0);
		tab3.BroadcastMessage("OnAction", ActionType.State0);
	}
	
	void ShowTab2()
	{
		ShowTab2WithFocusItem(null);
	}
	
	void ShowTab2WithFocusItem(ShopItemDatabase.ShopItem focusItem)
	{
		if (currentTab == 1) return;
		currentTab = 1;
		CancelBank();
		BuildItemsWithFocusItem(DirectorScript.Instance.ShopItemDatabase.extras, focusItem);
		tab1.BroadcastMessage("OnAction", ActionType.State0);
		tab2.BroadcastMessage("OnAction", ActionType.State1);
		tab3.BroadcastMessage("OnAction", ActionType.State0);
	}
	
	public void BackButtonTapped()
	{
		CancelBank();
		DirectorScript.Instance.CloseShop();
	}
	
	void PreviousPage()
	{
		pageSwiper.Page--;
	}
	
	void NextPage()
	{
		pageSwiper.Page++;
	}
	
	public void ShowTab3()
	{
		if (currentTab == 2) return;
		currentTab = 2;
		
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			// The check runs once per shop. If the player leaves the tab before it answers,
			// CancelBank unsubscribes and the flag stays false, so a later visit asks again.
			if (!billingSupportedChecked)
			{
				ClearItems();
				BillingEventSubscribe();
				ShowWaitDialog("Contacting Store..", true);
					
				IABAndroid.startCheckBillingAvailableRequest();
			}
			else if (billingSupported)
			{
				// When billing is known to be supported the packs are built at once; when it is
				// known to be unsupported nothing is built here.
				BuildItems(DirectorScript.Instance.ShopItemDatabase.bank);
			}
		}
		else
		{
			// On platforms other than iPhone and Android, a two-second timer stands in for the
			// store round-trip, and Update builds the packs when it expires.
			ShowWaitDialog("Emulating communication..", true);
			emulateWaitTimer = 2;	
		}
		
		tab1.BroadcastMessage("OnAction", ActionType.State0);
		tab2.BroadcastMessage("OnAction", ActionType.State0);
		tab3.BroadcastMessage("OnAction", ActionType.State1);
	}
	
	void BillingEventSubscribe()
	{
		IABAndroidManager.billingSupportedEvent += BillingSupported;
	}
	
	void BillingEventsUnsubscribe()
	{
		IABAndroidManager.billingSupportedEvent -= BillingSupported;
	}
	
	void BillingSupported(Boolean _Support)
	{
		billingSupportedChecked = true;
		billingSupported = _Support;
		// The answer is only needed once, so the handler detaches itself.
		BillingEventsUnsubscribe();
		
		// On support, Update builds the packs after the delay if the bank tab is still current. On
		// no support, the dialog stays up with the message and no spinner.
		if (_Support)
		{
			Debug.Log("Billing supported");
			emulateWaitTimer = 2; // wait a bit to allow the storekit products to be received
		}
		else
		{
			Debug.Log("Billing not supported");
			ShowWaitDialog("Billing not supported", false);
		}
	}
	
	void RebuildCurrentTab()
	{
		int previousTab = currentTab;
		// Setting -1 gets past the early return in the ShowTab methods so the same tab is rebuilt;
		// if the previous value was -1, nothing is rebuilt.
		currentTab = -1;
		
		if (previousTab == 0) ShowTab1();
		if (previousTab == 1) ShowTab2();
		if (previousTab == 2) ShowTab3();
	}
	
	void CancelBank()
	{
		emulateWaitTimer = 0;
		HideWaitDialog();
		BillingEventsUnsubscribe();
	}
	
	public void ShowWaitDialog(string text, bool showIndicator)
	{
		// Opening the dialog empties the grid, so callers must rebuild afterwards, as
		// RebuildCurrentTab does.
		ClearItems();
		bankWaitText.text = text;
		bankWaitDialog.SetActiveRecursively(true);
		progressIndicator.SetActiveRecursively(showIndicator);
	}
	
	public void HideWaitDialog()
	{
		bankWaitDialog.SetActiveRecursively(false);
	}
	
	void Update()
	{
		if (emulateWaitTimer > 0)
		{
			emulateWaitTimer -= Time.deltaTime;
			if (emulateWaitTimer <= 0)
			{
				// The packs are built only if the bank tab is still the one shown.
				if (currentTab == 2)
				{
					bankWaitDialog.SetActiveRecursively(false);
					BuildItems(DirectorScript.Instance.ShopItemDatabase.bank);
				}
			}
		}
	}
	
	void ClearItems()
	{
		// Unity destroys these children at the end of the frame, not immediately.
		foreach (Transform t in itemsRoot) {
            DestroyObject(t.gameObject);
		}
		
		pageSwiper.numPages = 0;
		pageSwiper.sheetSize = pageSize;
		pageSwiper.GoToPageImmediately(0);
	}
	
	void CreateUIShopItem(int index, ShopItemDatabase.ShopItem shopItem, StoreKitProduct storeKitProduct)
	{
		UIShopItem item = (UIShopItem)Instantiate(shopItemPrefab);
		// The clone inherits the template's inactive state set in Start, so it is switched on
		// here.
		item.gameObject.SetActiveRecursively(true);
		item.shopController = this;
		item.Build(shopItem, storeKitProduct);
		PlaceShopItem(index, item.transform);
	}
	
	void PlaceShopItem(int index, Transform item)
	{
		// Cards fill a page row by row, then move on to the next page. With 4x2 cards and a page
		// width of 48, index 11 lands on page 1, slot 3: x = (3 - 1.5) * 8 - 48 = -36 and y = (0 -
		// 0.5) * 8 = -4.
		int page = index / (rows * columns);
		int subIndex = index % (rows * columns);
		item.localRotation = Quaternion.AngleAxis(UnityEngine.Random.value * 5 - 2.5f, Vector3.forward);
		item.parent = itemsRoot;
		Vector3 screenPos = Vector3.zero;
        // Shifting by half the grid size less one cell centres the grid on itemsRoot.
        Vector2 startShift = new Vector2((columns - 1) * -0.5f, (rows - 1) * -0.5f);
        screenPos.x = (subIndex % columns + startShift.x) * cellSize.x;
        screenPos.y = (subIndex / columns + startShift.y) * cellSize.y;
        screenPos.x -= page * pageSize;
        item.localPosition = screenPos;
	}
	
	void AddOfflineBankItems(ref int index)
	{
		// The clips button is placed only when ads are on. It takes the first slot and advances
		// index, so the bank packs follow it.
		Boolean showAds = DirectorScript.Instance.ShowAds;
		
		if (showAds)
		{
			GameObject tvClips = (GameObject)Instantiate(flurryClipsButtonPrefab);
			PlaceShopItem(index++, tvClips.transform);
		}
	}
	
	void BuildItems(List<ShopItemDatabase.ShopItem> itemList)
	{
		BuildItemsWithFocusItem(itemList, null);				
	}
	
	void BuildItemsWithFocusItem(List<ShopItemDatabase.ShopItem> itemList, ShopItemDatabase.ShopItem focusItem)
	{
		ClearItems();
		int focusPage = 0;
		int index = 0;
		
		if (currentTab == 2)
			AddOfflineBankItems(ref index);
		
		foreach (ShopItemDatabase.ShopItem item in itemList)
		{
			StoreKitProduct storeKitProduct = null;
			
			if (currentTab == 2)
			{
				storeKitProduct = GetStoreKitProductFromShopItem(item);
				// On iPhone, a pack with no store product is skipped without using a slot; on
				// other platforms it is shown with a null product.
				if (storeKitProduct == null && Application.platform == RuntimePlatform.IPhonePlayer)
				{
					Debug.Log("No store kit product found for show item: " + item.uniqueIdentifier);
					continue;
				}
			}
			
			if (item == focusItem)
			{
				// The focus page comes from the slot the item is about to fill; with 8 cards per
				// page, slot 9 gives page 1. With no match the swiper stays on page 0.
				focusPage = index / (rows * columns);
			}

			CreateUIShopItem(index++, item, storeKitProduct);
		}
		
		// The page count rounds up: 9 cards at 8 per page make 2 pages, and an empty list makes 0.
		pageSwiper.numPages = Mathf.CeilToInt((float)index / (rows * columns));
		pageSwiper.sheetSize = pageSize;
		pageSwiper.GoToPageImmediately(focusPage);
		
	}
	
	StoreKitProduct GetStoreKitProductFromShopItem(ShopItemDatabase.ShopItem shopItem)
	{
		return null;
	}
	
	void Close()
	{
		DestroyObject(gameObject);
	}
	
	public void BuyCoins(ShopItemDatabase.ShopItem item, StoreKitProduct storeKitProduct)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer && item.amount > 0)
		{
		}
		
		// Paid packs on Android go through the store and are credited in AndroidPurchaseSucceeded.
		// Every other case credits the coins at once and saves to the server.
		if (Application.platform == RuntimePlatform.Android && item.amount > 0)
		{
			PurchaseEventsSubscribe();
			IABAndroid.purchaseProduct(item.uniqueIdentifier);
		}
		else
		{
			Persistence.AddMoney(item.coins);
			DirectorScript.Instance.SavePersistenceToServer();
		}
	}
	
	
	
	
	// event handlers
	
	void AndroidPurchaseSignatureVerified(string signedData, string signature)
	{
		Debug.Log("AndroidPurchaseSignatureVerified");
	}
	
	void AndroidPurchaseSucceeded(string productId)
	{
		Debug.Log("In-app billing purchase succeeded");
		
		// Coins come from the first bank item whose identifier matches. An unknown id credits
		// nothing, but the shop is still restored.
		foreach (ShopItemDatabase.ShopItem item in DirectorScript.Instance.ShopItemDatabase.bank)
		{
			if (item.uniqueIdentifier == productId)
			{
				Persistence.AddMoney(item.coins);
				DirectorScript.Instance.SavePersistenceToServer();
				DirectorScript.Instance.FireEventBuy(productId, String.Empty);
				break;
			}
		}
		
		PurchaseEventsUnsubscribeAndReturnToShop();
	}
	
	void AndroidPurchaseCancelled(string productId)
	{
		Debug.Log("In-app billing purchase canceled");
		PurchaseEventsUnsubscribeAndReturnToShop();
	}
	
	void AndroidPurchaseFailed(string productId)
	{
		Debug.Log("In-app billing purchase failed");
		PurchaseEventsUnsubscribeAndReturnToShop();
	}
	
	void PurchaseEventsSubscribe ()
	{
		IABAndroidManager.purchaseSucceededEvent += AndroidPurchaseSucceeded;
		IABAndroidManager.purchaseCancelledEvent += AndroidPurchaseCancelled;
		IABAndroidManager.purchaseFailedEvent += AndroidPurchaseFailed;
		IABAndroidManager.purchaseSignatureVerifiedEvent += AndroidPurchaseSignatureVerified;
		
		
		// Hiding the back button and tabs stops the player from leaving or switching tabs during a
		// purchase; PurchaseEventsUnsubscribeAndReturnToShop undoes this.
		backButton.SetActiveRecursively(false);
		tab1.SetActiveRecursively(false);
		tab2.SetActiveRecursively(false);
		tab3.SetActiveRecursively(false);
	}
	
	void PurchaseEventsUnsubscribe ()
	{
		IABAndroidManager.purchaseSucceededEvent -= AndroidPurchaseSucceeded;
		IABAndroidManager.purchaseCancelledEvent -= AndroidPurchaseCancelled;
		IABAndroidManager.purchaseFailedEvent -= AndroidPurchaseFailed;
		IABAndroidManager.purchaseSignatureVerifiedEvent -= AndroidPurchaseSignatureVerified;
	}
	
	void PurchaseEventsUnsubscribeAndReturnToShop()
	{
		PurchaseEventsUnsubscribe();
		backButton.SetActiveRecursively(true);
		tab1.SetActiveRecursively(true);
		tab2.SetActiveRecursively(true);
		tab3.SetActiveRecursively(true);
		HideWaitDialog();
		RebuildCurrentTab();
	}
	
	void DisplayFlurryClips()
	{
	}
	
	void SignupForFreeCoins()
	{
		Persistence.SetMoney(Persistence.GetMoney() + COINS_FOR_SIGNUP);
	}
	
	IEnumerator RegisterNewsletterSubscription(string email)
	{
		// Showing the dialog clears the grid, which is why the tab is rebuilt at the end.
		ShowWaitDialog("subscribing to newsletter", true);
		
		WWWForm form = new WWWForm();
		form.AddField("emailaddress", email);
		
		string newsLetterSubscribeUrl = "http://api.game-news.example/game/tinyletter_proxy";
		WWW www = new WWW(newsLetterSubscribeUrl, form);
		// The coroutine resumes here once the request completes, whether it succeeded or failed.
		yield return www;
		
		// A null error counts as success: the signup coins are added and the subscription is
		// recorded, so SubscribeNewsletter will not offer it again.
		if (www.error == null)
		{
			Debug.Log("Newsletter subscribed: " + www.text);
			Persistence.SetMoney(Persistence.GetMoney() + COINS_FOR_SIGNUP);
			Persistence.SetNewsLetterHasBeenSubscribed();
		}
		else
		{
			Debug.Log("Failed to subscribe to newsletter: " + www.error);
			
			EtceteraAndroid.showAlert("Unable to subscribe", "It was not possible to subscribe to the news letter right now. Please try again later.", "OK");
		}
		
		HideWaitDialog();
		RebuildCurrentTab();
	}
	
	void SubscribeNewsletter()
	{
		if (!Persistence.HasNewsLetterBeenSubscribed())
		{
			string title = "Egg Punch newsletter signup";
			string message = "Please enter your email address:";
			string placeholderText = String.Empty;
			
			if (Application.platform == RuntimePlatform.Android)
			{
				// The handlers are attached before the prompt opens, and either outcome detaches
				// both of them.
				SubscribeNewsletterPromptCallbacks();
				EtceteraAndroid.showAlertPrompt(title, message, String.Empty, placeholderText, "Ok", "Cancel");
			}
			else
			{
				// Other platforms skip the prompt and submit a fixed address.
				StartCoroutine(RegisterNewsletterSubscription("tester@mail.example"));
			}
		}
		else
		{
			EtceteraAndroid.showAlert("Already subscribed", "Thanks, you have already subscribed to the Egg Punch newsletter.", "OK");
		}
	}
	
	void SubscribeNewsletterPromptCallbacks()
	{
		EtceteraAndroidManager.promptFinishedWithTextEvent += NewsletterPromptTextEntered;
		EtceteraAndroidManager.promptCancelledEvent += NewsletterPromptCancelled;
	}
	
	void UnsubscribeNewsletterPromptCallbacks()
	{
		EtceteraAndroidManager.promptFinishedWithTextEvent -= NewsletterPromptTextEntered;
		EtceteraAndroidManager.promptCancelledEvent -= NewsletterPromptCancelled;      
	}
	
	void NewsletterPromptCancelled()
	{
		// Both handlers are detached so that a later prompt does not fire them twice.
		UnsubscribeNewsletterPromptCallbacks();
	}
	
	void NewsletterPromptTextEntered(string email)
	{
		UnsubscribeNewsletterPromptCallbacks();
		
		// An invalid entry only shows an alert; the player has to open the prompt again.
		if (SimpleValidateEmail(email))
		{
			StartCoroutine(RegisterNewsletterSubscription(email));
		}
		else
		{
			EtceteraAndroid.showAlert("Invalid email address", "The email address entered does not appear to be valid. Please try again.", "OK");
		}
	}
	
	static int CountChars(char c, string s)
	{
		int result = 0;
		int index = 0;
		
		// Each search restarts one past the last hit, so every occurrence is counted once: "a@b@c"
		// gives 2 for '@', and an empty string gives 0.
		while( (index = s.IndexOf(c, index)) != -1)
		{
			result++;
			index++;
		}
		
		return result;
	}
	
	static bool SimpleValidateEmail(string email)
	{
    	return CountChars('@', email) == 1 && CountChars('.', email) > 0;
	}
}
