/*
 * Shows one shop item as a teaser: a skinned egg model for skins, or an icon for anything else.
 * The item is picked at random on Start and again every 30 seconds, and tapping it opens the shop
 * focused on that item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIFeaturedItem : MonoBehaviour
{
	private float elapsed = 0;
	public BallCharacter egg;
	public GameObject icon;
	public TextMesh text1;
	public TextMesh text2;
	private ShopItemDatabase.ShopItem featuredItem = null;
	
	void Start()
	{
		SetRandomItem();
	}
	
	void SetRandomItem()
	{
		gameObject.SendMessage("OnAction", ActionType.InstantOn);
		gameObject.SendMessage("OnAction", ActionType.State0);
		// Rounding a random value in [0,1] gives 0 or 1, so skins and extras are chosen about
		// equally often.
		int type = Mathf.RoundToInt( UnityEngine.Random.value );
		ShopItemDatabase.ShopItem item = null;
		
		switch (type)
		{
		case 0:
			{
				// Integer Random.Range excludes its upper bound, so the index stays inside the
				// list.
				int index = UnityEngine.Random.Range(0, DirectorScript.Instance.ShopItemDatabase.skins.Count);
				item = DirectorScript.Instance.ShopItemDatabase.skins[index];
			}
			break;
			
		default:
			{
				int index = UnityEngine.Random.Range(0, DirectorScript.Instance.ShopItemDatabase.extras.Count);
				item = DirectorScript.Instance.ShopItemDatabase.extras[index];
			}
			break;
		}
		
		SetItem(item);
	}
	
	void SetBestMatch()
	{
		gameObject.SendMessage("OnAction", ActionType.InstantOn);
		gameObject.SendMessage("OnAction", ActionType.State0);
		
		List<ShopItemDatabase.ShopItem> items = DirectorScript.Instance.ShopItemDatabase.GetItemsSortedByPrice(true);
		int playersCoins = Persistence.GetMoney();
		int firstMatchingIndex = 0;
		int lastMatchingIndex = 0;
		int mostExpensiveMatchingPrice = 0;
		
		int index = 0;
		// firstMatchingIndex marks where a new highest affordable price first appears, and
		// lastMatchingIndex marks the last affordable item. With 50 coins and prices 10, 30, 30,
		// 80 they are 1 and 2, so item 1 or 2 is picked. If nothing is affordable, both stay 0.
		foreach (ShopItemDatabase.ShopItem item in items)
		{
			if (playersCoins >= item.coins)
			{
				if (item.coins > mostExpensiveMatchingPrice)
				{
					firstMatchingIndex = index;
					mostExpensiveMatchingPrice = item.coins;
				}
				
				lastMatchingIndex = index;
			}
			
			index++;
		}
		
		// The +1 makes the range include lastMatchingIndex.
		int itemIndex = UnityEngine.Random.Range(firstMatchingIndex, lastMatchingIndex + 1);
		ShopItemDatabase.ShopItem theItem = items[itemIndex];
		SetItem(theItem);
	}
	
	void SetItem(ShopItemDatabase.ShopItem item)
	{
		featuredItem = item;
		ShopItemDatabase.ShopItemType type = item.type;
		switch(type)
		{
		case ShopItemDatabase.ShopItemType.Skin:
			egg.SetSkin(item.uniqueIdentifier);
			icon.SetActiveRecursively(false);
			egg.gameObject.SetActiveRecursively(true);
			text1.text = "Need a new look?";
			text2.text = "check out ' " + item.title + " ' egg";
			break;
			
		default:
			icon.renderer.material.SetTexture("_MainTex", item.icon);
			icon.SetActiveRecursively(true);
			egg.gameObject.SetActiveRecursively(false);
			text1.text = item.title;
			text2.text = "Available in the shop";
			break;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		elapsed += Time.deltaTime;
		if (elapsed > 30f)
		{
			SetRandomItem();
			elapsed = 0;
		}
	}
	
	void LoadShopForFeatuerdItem()
	{
		// A missing item is logged as "null" but is still passed on.
		string itemSelected = featuredItem != null ? featuredItem.uniqueIdentifier : "null";
		FlurryWrapper.logEvent("Featured Item tapped: " + itemSelected, false);
		DirectorScript.Instance.LoadShopAndFocusOnItem(featuredItem);
	}
}
