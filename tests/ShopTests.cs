/*
 * Runs the shop scene with xUnit facts: skins listed in order, buying through a confirm dialog,
 * equip toggling, a jump to the coins tab when money runs short, upgrades buying their next level,
 * coin packs, the newsletter reward and page swiping. Items collects every UIShopItem present at
 * the moment it is called, so it is called again after each tab change.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ShopTests
{
	static List<UIShopItem> Items()
	{
		return new List<UIShopItem>((UIShopItem[])Object.FindObjectsOfType(typeof(UIShopItem)));
	}

	[Fact]
	public void SkinsAreSortedBoughtEquippedAndUpgradesBuyTheirNextLevel()
	{
		DirectorScript director = World.Boot();
		Persistence.SetMoney(400);
		World.Goto(director.LoadShop, "Shop");
		List<UIShopItem> skins = Items();
		// The three skins are listed with Polka Dots first at 150 coins and Golden Egg last.
		Assert.Equal(new[] { "Polka Dots", "Stripes", "Golden Egg" }, skins.ConvertAll(i => i.title.text).ToArray());
		Assert.Equal("150", skins[0].price.text);

		skins[0].SendMessage("Tapped");
		Assert.Equal("Buy item?", World.LastDialog().headline.text);
		// Cancel keeps the 400 coins. Confirm takes 150, unlocks and equips the skin, shows
		// "purchased" and the active overlay.
		World.Tap("Cancel");
		Assert.Equal(400, Persistence.GetMoney());
		skins[0].SendMessage("Tapped");
		World.Tap("Confirm");
		Assert.Equal(250, Persistence.GetMoney());
		Assert.True(Persistence.IsShopItemUnlocked("skin_dots"));
		Assert.True(Persistence.IsSkinEquipped("skin_dots"));
		Assert.Equal("purchased", skins[0].price.text);
		Assert.True(skins[0].activeOverlay.active);
		// Tapping an owned skin toggles it: the first tap unequips it, leaving an empty equipped
		// skin, and the next tap equips it again.
		skins[0].SendMessage("Tapped");
		Assert.Equal(string.Empty, Persistence.EquippedSkin());
		skins[0].SendMessage("Tapped");
		Assert.True(Persistence.IsSkinEquipped("skin_dots"));

		// With 250 coins the Golden Egg can't be bought. Confirming that dialog switches, after
		// 150 frames, to the two coin packs.
		skins[2].SendMessage("Tapped");
		Assert.Equal("Need more coins!", World.LastDialog().headline.text);
		World.LastDialog().SendMessage("Confirm");
		EngineHost.Step(150, Host.Frame);
		Assert.Equal(new[] { "500 Coins", "2500 Coins" }, Items().ConvertAll(i => i.title.text).ToArray());

		ShopController shop = World.Find<ShopController>();
		World.Tap("Tab2");
		UIShopItem power = Items().Find(i => i.title.text == "powershot");
		// Buying powershot's first level costs 100 (250 to 150), and its price then shows 200 for
		// the next level.
		power.SendMessage("Tapped");
		World.LastDialog().SendMessage("Confirm");
		Assert.Equal(150, Persistence.GetMoney());
		Assert.Equal(1, Persistence.GetShopItemLevel("powershot", AppConfig.NUM_ITEM_LEVELS));
		Assert.Equal("200", power.price.text);
		World.Tap("Tab3");
		EngineHost.Step(150, Host.Frame);
		Assert.Equal(2, Items().Count);
	}

	[Fact]
	public void CoinsTabPurchasesAreUnpaidNewsletterPaysAndPagesSwipe()
	{
		DirectorScript director = World.Boot();
		World.Goto(director.GotoBank, "Shop");
		EngineHost.Step(150, Host.Frame);
		List<UIShopItem> packs = Items();
		// The first pack is priced in dollars, and tapping it adds no coins.
		Assert.Equal("1$", packs[0].price.text);
		packs[0].SendMessage("Tapped");
		Assert.Equal(0, Persistence.GetMoney());

		ShopController shop = World.Find<ShopController>();
		shop.SendMessage("SubscribeNewsletter");
		// A prompt answer without a valid address is refused with nothing paid. A valid one, after
		// 3 frames, pays 25 coins and marks the newsletter as subscribed.
		Assert.Contains("Invalid email address", World.Printed(() => EtceteraAndroidManager.promptFinishedWithText("nobody")));
		Assert.Equal(0, Persistence.GetMoney());
		shop.SendMessage("SubscribeNewsletter");
		EtceteraAndroidManager.promptFinishedWithText("player@mail.example");
		EngineHost.Step(3, Host.Frame);
		Assert.Equal(25, Persistence.GetMoney());
		Assert.True(Persistence.HasNewsLetterBeenSubscribed());

		// With one column and one row, each page holds a single item, so the first tab needs 3
		// pages. A 150-pixel swipe to the left moves to page 1.
		shop.columns = 1;
		shop.rows = 1;
		World.Tap("Tab1");
		PageSwiper swiper = shop.pageSwiper;
		Assert.Equal(3, swiper.numPages);
		Host.Touch(TouchPhase.Began, new Vector2(400, 160));
		Host.Touch(TouchPhase.Moved, new Vector2(250, 160));
		Host.Touch(TouchPhase.Ended, new Vector2(250, 160));
		Assert.Equal(1, swiper.Page);
		World.Tap("Back");
		Assert.True(Host.StepUntil(() => Application.loadedLevelName == Scenes.MainMenu));
	}
}
