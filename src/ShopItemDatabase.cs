/*
 * Holds the shop's item lists (skins, extras and bank), which are edited in the inspector, and
 * answers queries on them. It finds skins by identifier, joins identifiers into a comma-separated
 * list, filters items by price, and sorts skins, optionally with extras, by coin price.
 * GetBestAffordableLockedItems combines the sorted skins with saved unlock state to pick the
 * priciest locked skins the player can pay for.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


public class ShopItemDatabase : MonoBehaviour {
	public enum ShopItemType {
		Skin, BuyCoins, GetFeathers, UnlockInLevels
	}

	[System.Serializable]
	public class ShopItem {
		public string title;
        public int coins;
		public Texture2D icon;
        public Material skin;
        public int amount;
        public ShopItemType type;
		public List<int> levelCosts = new List<int>();
		public string uniqueIdentifier;
	}

    public List<ShopItem> skins = new List<ShopItem>();
	public List<ShopItem> extras = new List<ShopItem>();
	public List<ShopItem> bank = new List<ShopItem>();

    public ShopItem FindSkinByID(string id) {
        foreach(ShopItem item in skins) {
            // The first match wins; null is returned when no skin matches.
            if(item.uniqueIdentifier == id) {
                return item;
            }
        }
        return null;
    }

    public static string GetUniqueIdentifierList(List<ShopItem> shopItems) {
        StringBuilder str = new StringBuilder();

        foreach(ShopItem item in shopItems) {
            // Items with an empty identifier are logged and left out, so ids "a", "" and "b" give
            // "a,b".
            if (item.uniqueIdentifier.Length > 0) {
				str.Append(item.uniqueIdentifier);
				str.Append(",");
            } else {
                Debug.Log("A unique identifier has not been set for: " + item.title);
            }
        }

        // Removes the trailing comma; with no identifiers the result is an empty string.
        if (str.Length > 0) {
            str.Remove(str.Length-1, 1);
        }

        return str.ToString();
    }

	public List<ShopItem> GetAffordableItems(int maxPrice) {
		List<ShopItem> items = new List<ShopItem>();
		// Bank items are left out of this search.
		List<ShopItem> allItems = new List<ShopItem>(skins);
		allItems.AddRange(extras);
		
		foreach(ShopItem item in allItems) {
			if(item.coins <= maxPrice) {
				items.Add(item);
			}
		}

		return items;
	}
	
	
	public List<ShopItem> GetBestAffordableLockedItems(int maxPrice) {
		List<ShopItem> shoppableItems = GetItemsSortedByPrice(false);
		// The loop runs over a copy, because removing items from a List while enumerating it
		// throws.
		List<ShopItem> itemsToDelete = new List<ShopItem>(shoppableItems);
		
		// first delete all unlocked
		foreach(ShopItem item in itemsToDelete) {
			if(Persistence.IsShopItemUnlocked(item.uniqueIdentifier)) {
				shoppableItems.Remove(item);
			}
		}
		
		int bestLowerPoint=-1;
		int startIndex = 0;
		// Example: locked prices 10, 20, 20, 50 with maxPrice 30. Index 1 moves startIndex to 1,
		// index 2 extends bestLowerPoint to 2, and 50 is too expensive. The range is then both
		// 20-coin items: every locked skin tied at the highest affordable price.
		for(int i = 0; i < shoppableItems.Count; ++i) {
			ShopItem currentPartOfRange = shoppableItems[startIndex];
			ShopItem lowestItemInRange = shoppableItems[i];
			if(maxPrice >= lowestItemInRange.coins) {
				if(lowestItemInRange.coins > currentPartOfRange.coins) {
					startIndex = i;
				}
				bestLowerPoint = i;
			}
		}
		
		// Returns null, not an empty list, when nothing locked is affordable.
		if(bestLowerPoint < 0) {
			return null;
		}
		
		return shoppableItems.GetRange(startIndex, bestLowerPoint - startIndex + 1);
	}
	
	public List<ShopItem> GetItemsSortedByPrice(bool includePowers) {
		List<ShopItem> shoppableItems = new List<ShopItem>(skins);
		if(includePowers) {
			shoppableItems.AddRange(extras);
		}
		
		// List.Sort is not stable, so items with equal prices may come out in any order.
		shoppableItems.Sort(delegate(ShopItem a, ShopItem b){
			if (a.coins < b.coins) {
				return -1;
			} else if (a.coins > b.coins) {
				return 1;
			}
			
			return 0;
		});

		return shoppableItems;
	}
}
