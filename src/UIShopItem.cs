/*
 * Shows one shop entry and handles taps on it. Build fills the title, icon, price and level dots
 * from a ShopItem and the saved state, with a separate path for each of three item types. Tapped
 * does one of three things: it toggles an owned skin, asks shopController to buy coins, or opens a
 * UITextDialog with this object as receiver. That dialog's DialogConfirm then spends coins, saves
 * and rebuilds the entry, or calls shopController.ShowTab3 when the item was unaffordable.
 * Persistence.OnChanged keeps the equipped overlay in sync from Start until OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShopItem : MonoBehaviour {
	public Color unlitLevelColor;
	public Color litLevelColor;
	public GameObject cube;		
	public TextMesh title;
	public TextMesh price;
	public GameObject activeOverlay;
	public ShopController shopController;
	public bool gotoBank = false;
	public GameObject coin;
	public BallCharacter egg;
	public List<GameObject> levelDots;
	
	ShopItemDatabase.ShopItem item;
	StoreKitProduct storeKitProduct;
	
	bool purchased;
	int currentLevel;
	
	void Start () {
		Persistence.OnChanged += PersistenceChanged;
	}
	
	void OnDestroy() {
		Persistence.OnChanged -= PersistenceChanged;
	}
	
	/// <summary>
	/// Only the equipped overlay is refreshed here; the price and the dots change only through
	/// Build.
	/// </summary>
	public void PersistenceChanged() {
		if(item != null) {
			bool equipped = Persistence.IsSkinEquipped(item.uniqueIdentifier);
			if(activeOverlay != null) {
				activeOverlay.SetActiveRecursively(equipped);
			}
		}
	}
	
	public void Build(ShopItemDatabase.ShopItem item) {
		Build(item, null);
	}
	
	public void Build(ShopItemDatabase.ShopItem item, StoreKitProduct storeKitProduct) {
		title.text = item.title;
		cube.renderer.material.SetTexture("_MainTex", item.icon);

		if(activeOverlay != null) {
			activeOverlay.SetActiveRecursively(false);
		}

		egg.gameObject.SetActiveRecursively(item.type == ShopItemDatabase.ShopItemType.Skin);
		
		this.item = item;
		this.storeKitProduct = storeKitProduct;
		
		
		// All dots are hidden first; only UnlockInLevels items turn them back on.
		foreach(GameObject g in levelDots) {
			g.SetActiveRecursively(false);
		}
		
		switch(item.type) {
			case ShopItemDatabase.ShopItemType.UnlockInLevels:
				currentLevel = Persistence.GetShopItemLevel(item.uniqueIdentifier, item.levelCosts.Count);
				
				for(int i = 0; i < levelDots.Count; ++i) {
					levelDots[i].SetActiveRecursively(true);
					// Dots below the current level are lit, e.g. level 2 with four dots lights
					// dots 0 and 1.
					if(i < currentLevel) {
						MathUtils.SetColor(levelDots[i], litLevelColor, MathUtils.ColorChangeType.Emissive);
					}
					else {
						MathUtils.SetColor(levelDots[i], unlitLevelColor, MathUtils.ColorChangeType.Emissive);
					}
					
				}
				
				// Once the level reaches the number of costs there is no next cost to index, so
				// the price reads Max.
				if(currentLevel >= item.levelCosts.Count) {
					price.text = "Max";
					coin.SetActiveRecursively(false);
				}
				else {
					price.text = item.levelCosts[currentLevel].ToString();
				}
				break;
			case ShopItemDatabase.ShopItemType.Skin:
				cube.SetActiveRecursively(false);

				egg.SetSkin(item); // Set the skin regardless, it's the one while viewing	

				egg.CloseImmediately();

				// purchased is assigned only for skins. An item only ever built as UnlockInLevels
				// keeps false, which sends Tapped into its buying branch.
				purchased = Persistence.IsShopItemUnlocked(item.uniqueIdentifier);
				bool equipped = Persistence.IsSkinEquipped(item.uniqueIdentifier);
				
				if(activeOverlay != null) {
					activeOverlay.SetActiveRecursively(equipped);
				}
				
				if(!purchased) {
					price.text = item.coins.ToString();
				}
				else {
					price.text = "purchased";
					coin.SetActiveRecursively(false);
				}
				break;
			case ShopItemDatabase.ShopItemType.BuyCoins:
				coin.SetActiveRecursively(false);
				// With the coin icon hidden, the price text takes its place.
				price.transform.localPosition = coin.transform.localPosition;
				// Without a store product, the price comes from item.amount followed by a dollar
				// sign.
				if(storeKitProduct != null) {
					title.text = item.coins.ToString() + " Coins";
					price.text = storeKitProduct.price + " " + storeKitProduct.currencySymbol;
				}
				else {
					title.text = item.coins.ToString() + " Coins";
					price.text = item.amount.ToString() + "$";
				}
				break;
		}
	}
	
	
	
	/// <summary>
	/// Sent by the UITextDialog opened in Tapped. gotoBank, set there for unaffordable items, turns
	/// the confirm into a jump to another shop tab.
	/// </summary>
	public void DialogConfirm() {
		if(gotoBank) {
			FlurryWrapper.logEvent("Go to bank from unaffordable item: " + item.uniqueIdentifier);
			shopController.ShowTab3();
			return;
		}
		
		int currentCoins = Persistence.GetMoney();	
		
		if(item.type == ShopItemDatabase.ShopItemType.UnlockInLevels) {
			// E.g. level 1 with costs 100, 250, 500 charges 250 and saves level 2, so 1000 coins
			// become 750.
			int cost = item.levelCosts[currentLevel];
			int newLevel = currentLevel + 1;
			Persistence.UnlockShopItemLevel(item.uniqueIdentifier, newLevel);
			FlurryWrapper.logEvent("Shop unlock: " + item.uniqueIdentifier + " level " + newLevel);
			Persistence.SetMoney(currentCoins - cost);
			// Rebuilding reloads currentLevel and the next price from Persistence.
			Build(item);
		}
		else {
			FlurryWrapper.logEvent("Shop unlock: " + item.uniqueIdentifier);
			Persistence.UnlockShopItem(item.uniqueIdentifier);
			Persistence.SetMoney(currentCoins - item.coins);
			if(item.type == ShopItemDatabase.ShopItemType.Skin) {
				// A bought skin is equipped at once.
				Persistence.EquipSkin(item.uniqueIdentifier);
			}
			Build(item);
		}
		
		DirectorScript.Instance.SavePersistenceToServer();
	}
	
	public void DialogCancel() {
		if(gotoBank) {
			FlurryWrapper.logEvent("Cancelled bank from unaffordable item: " + item.uniqueIdentifier);
		}
	}
	
	public void Tapped() {
		int currentCoins = Persistence.GetMoney();	
		
		// Cleared on every tap so that an earlier unaffordable tap cannot turn a later confirm
		// into a trip to the bank.
		gotoBank = false;
		
		if(item.type == ShopItemDatabase.ShopItemType.UnlockInLevels) {
			if(currentLevel >= item.levelCosts.Count) {
				return;
			}
		}		
		
		bool canAfford = false;
		
		switch (item.type) {
			case ShopItemDatabase.ShopItemType.Skin:
			case ShopItemDatabase.ShopItemType.UnlockInLevels:
			if(!purchased) {
				
				// Skins cost item.coins; leveled items cost the entry for their current level.
				int cost = item.coins;
				if(item.type == ShopItemDatabase.ShopItemType.UnlockInLevels) {
					
					cost = item.levelCosts[currentLevel];
				}
				// Having exactly the cost counts as affordable.
				canAfford = cost <= currentCoins;
				if(canAfford) {
					FlurryWrapper.logEvent("Shop item tapped: " + item.uniqueIdentifier);
					UITextDialog textDialog = UITextDialog.Create(gameObject, "Buy item?", "use " + cost + " coins\nto get ' " + item.title + " ' ?", null, "Buy!");
					// The dialog is detached from this entry and placed at the origin, 20 units
					// further along z.
					textDialog.transform.parent = null;
					textDialog.transform.position = new Vector3(0, 0, transform.position.z + 20);				
				}
				else {
					FlurryWrapper.logEvent("Shop item tapped (unaffordable): " + item.uniqueIdentifier);
					UITextDialog textDialog = UITextDialog.Create(gameObject, "Need more coins!", "Get more on the coins page!", null, "Get Coins!");
					textDialog.transform.parent = null;
					textDialog.transform.position = new Vector3(0, 0, transform.position.z + 20);
					gotoBank = true;
				}
			}
			else {
				// An owned item toggles: if it is the equipped skin, EquipSkin gets string.Empty,
				// otherwise it gets this item's own identifier.
				if(Persistence.IsSkinEquipped(item.uniqueIdentifier)) {
					Persistence.EquipSkin(string.Empty);
					FlurryWrapper.logEvent("Item unequipped: " + item.uniqueIdentifier);	
				}
				else {
					Persistence.EquipSkin(item.uniqueIdentifier);
					FlurryWrapper.logEvent("Item equipped: " + item.uniqueIdentifier);	
				}
			}
			break;
			
			case ShopItemDatabase.ShopItemType.BuyCoins:
				// storeKitProduct is null when Build was called with the item alone.
				shopController.BuyCoins(item, storeKitProduct);
				break;
		}
	}
}
