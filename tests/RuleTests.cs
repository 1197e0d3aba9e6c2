/*
 * Checks game rules mostly without walking through scenes: the feather bonus table, medal
 * thresholds and coin payouts, rejection of edited stored values, JSON round trips of progress,
 * unlock order, shop item selection, spring settling, text helpers and edition switches by bundle
 * id. Most facts start from World.Fresh or World.Boot so stored progress begins empty. Only the
 * medal fact plays a level.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RuleTests
{
	/// <summary>
	/// Out of 5 feathers: all 5 give 500, 4 give 250, 3 give 100, 2 give 50, and 1 or none give
	/// nothing.
	/// </summary>
	[Theory]
	[InlineData(0, 5, 0)]
	[InlineData(5, 5, 500)]
	[InlineData(4, 5, 250)]
	[InlineData(3, 5, 100)]
	[InlineData(2, 5, 50)]
	[InlineData(1, 5, 0)]
	public void FeatherBonusFollowsTheFeathersLeftBehind(int collected, int total, int bonus)
	{
		Assert.Equal(bonus, SinglePlayerLogic.CalcFeatherBonus(collected, total));
	}

	[Fact]
	public void SilverIsThreeQuartersOfGoldAndANewBestPaysOneCoinAHundredPoints()
	{
		SinglePlayerLogic game = World.Play();
		Assert.Equal(750, game.Setup.PointsForSilver);
		// 549 points earn one star and 550 earn two, so the boundary lies between them. Both
		// finishes pay 7 coins.
		game.PointsAsResource = 549;
		GameObject.FindGameObjectWithTag("Hole").SendMessage("OnTriggerEnter", game.CurrentBall.collider);
		Assert.Equal(1, game.CurrentPlayer.starsEarned);
		Assert.Equal(7, game.MoneyEarned);

		// World.Play starts a fresh run for the second finish.
		game = World.Play();
		game.PointsAsResource = 550;
		GameObject.FindGameObjectWithTag("Hole").SendMessage("OnTriggerEnter", game.CurrentBall.collider);
		Assert.Equal(2, game.CurrentPlayer.starsEarned);
		Assert.True(game.CurrentPlayer.newBest);
		Assert.Equal(7, game.MoneyEarned);
		Assert.Equal(2, Persistence.GetScoreStatus(0, 0).medals);
	}

	[Fact]
	public void EditedMoneyAndScoresResetToZero()
	{
		World.Fresh();
		Persistence.SetMoney(1234);
		Assert.Equal(1234, Persistence.GetMoney());
		// The money is stored as a signed string under featherHash. Changing 1234 to 9234 inside
		// it makes GetMoney return 0, and it still returns 0 when read again.
		string signed = PlayerPrefs.GetString("featherHash");
		PlayerPrefs.SetString("featherHash", signed.Replace("1234", "9234"));
		Assert.Equal(0, Persistence.GetMoney());
		Assert.Equal(0, Persistence.GetMoney());

		Persistence.ImproveLevelStats(0, 3, 2500, 2);
		Assert.Equal(2500, Persistence.GetScoreStatus(0, 3).bestScore);
		// Editing the stored level status the same way drops the best score to 0 and marks the
		// level as unplayed.
		PlayerPrefs.SetString("0:3levelStatus", PlayerPrefs.GetString("0:3levelStatus").Replace("2500", "9500"));
		Assert.Equal(0, Persistence.GetScoreStatus(0, 3).bestScore);
		Assert.False(Persistence.LevelHasBeenPlayed(0, 3));
	}

	[Fact]
	public void ProgressGoesToJsonAndBackWithUpgradesAtTheirTopLevel()
	{
		DirectorScript director = World.Boot();
		Persistence.SetMoney(777);
		Persistence.ImproveLevelStats(1, 2, 3100, 3);
		Persistence.UnlockTier(1);
		Persistence.UpdateUnlockedFeathers(new List<int> { 7, 9 });
		Persistence.UnlockShopItem("skin_dots");
		Persistence.EquipSkin("skin_dots");
		// Powershot is bought up through every level up to NUM_ITEM_LEVELS, while holemagnet gets
		// only level 1; both levels must survive the round trip.
		for (int level = 1; level <= AppConfig.NUM_ITEM_LEVELS; level++)
		{
			Persistence.UnlockShopItemLevel("powershot", level);
		}
		Persistence.UnlockShopItemLevel("holemagnet", 1);
		string json = Persistence.ToJson(director.ShopItemDatabase);

		Persistence.EraseAll();
		Assert.Equal(0, Persistence.GetMoney());
		Assert.True(Persistence.FromJson(json));
		Assert.Equal(777, Persistence.GetMoney());
		Assert.Equal(3100, Persistence.GetScoreStatus(1, 2).bestScore);
		Assert.False(Persistence.IsTierLocked(1));
		Assert.Equal(new List<int> { 7, 9 }, Persistence.GetUnlockedFeathers());
		Assert.True(Persistence.IsSkinEquipped("skin_dots"));
		Assert.Equal(AppConfig.NUM_ITEM_LEVELS, Persistence.GetShopItemLevel("powershot", AppConfig.NUM_ITEM_LEVELS));
		Assert.Equal(1, Persistence.GetShopItemLevel("holemagnet", AppConfig.NUM_ITEM_LEVELS));

		Persistence.SetMoney(55);
		// A round trip through ToJson(null), with no shop database, still keeps the 55 coins.
		Assert.True(Persistence.FromJson(Persistence.ToJson(null)));
		Assert.Equal(55, Persistence.GetMoney());
		// JSON without the expected content makes FromJson return false, and the money then reads
		// 0.
		Assert.False(Persistence.FromJson("{\"broken\": true}"));
		Assert.Equal(0, Persistence.GetMoney());
	}

	[Fact]
	public void LevelsAndTiersUnlockInOrder()
	{
		World.Fresh();
		// A fresh world opens only level 0 of tier 0. Playing it opens level 1 but not level 2,
		// and unlocking tier 1 opens its level 0.
		Assert.False(Persistence.IsLevelLocked(0, 0));
		Assert.True(Persistence.IsLevelLocked(0, 1));
		Assert.True(Persistence.IsTierLocked(1));
		Assert.True(Persistence.IsLevelLocked(1, 0));
		Persistence.ImproveLevelStats(0, 0, 10, 1);
		Assert.False(Persistence.IsLevelLocked(0, 1));
		Assert.True(Persistence.IsLevelLocked(0, 2));
		Persistence.UnlockTier(1);
		Assert.False(Persistence.IsLevelLocked(1, 0));
		Persistence.UnlockAllLevels();
		// After UnlockAllLevels, tier 5's first unplayed level is 8, and level 8 is open.
		Assert.Equal(8, Persistence.GetFirstUnplayedLevel(5));
		Assert.False(Persistence.IsLevelLocked(5, 8));
	}

	/// <summary>
	/// Builds a skin entry with only id, price and type set.
	/// </summary>
	static ShopItemDatabase.ShopItem Skin(string id, int coins)
	{
		return new ShopItemDatabase.ShopItem { uniqueIdentifier = id, coins = coins, type = ShopItemDatabase.ShopItemType.Skin };
	}

	[Fact]
	public void AffordableItemsAndTheBestLockedOnesAtTheHighestPrice()
	{
		World.Fresh();
		ShopItemDatabase db = new GameObject("Database").AddComponent<ShopItemDatabase>();
		db.skins.AddRange(new[] { Skin("a", 10), Skin("b", 20), Skin("c", 20), Skin("d", 50) });
		db.extras.Add(new ShopItemDatabase.ShopItem { uniqueIdentifier = "e", coins = 30, type = ShopItemDatabase.ShopItemType.UnlockInLevels });
		// With 30 coins, a, b, c and e are within budget. The best locked ones are the 20-coin b
		// and c, while e at 30 is not among them.
		Assert.Equal(4, db.GetAffordableItems(30).Count);
		Assert.Equal(new[] { "b", "c" }, db.GetBestAffordableLockedItems(30).ConvertAll(i => i.uniqueIdentifier).ToArray());
		Persistence.UnlockShopItem("b");
		Persistence.UnlockShopItem("c");
		// Once b and c are unlocked the best falls to the 10-coin a. With 5 coins nothing
		// qualifies and the result is null, not an empty list.
		Assert.Equal(new[] { "a" }, db.GetBestAffordableLockedItems(30).ConvertAll(i => i.uniqueIdentifier).ToArray());
		Assert.Null(db.GetBestAffordableLockedItems(5));
		// Entries with an empty id are skipped when joining the ids with commas.
		Assert.Equal("a,b", ShopItemDatabase.GetUniqueIdentifierList(new List<ShopItemDatabase.ShopItem> { Skin("a", 1), Skin("", 1), Skin("b", 1) }));
	}

	[Fact]
	public void SpringsOvershootAndSettleOnTheirTarget()
	{
		// Three hundred steps of 0.02 cover 6 seconds. In that time the spring overshoots past 1.1
		// and settles on 1 to three decimals.
		Spring spring = new Spring { stiffness = 40, damping = 0.4f };
		spring.Reset(0, 1);
		float highest = 0;
		for (int i = 0; i < 300; i++)
		{
			spring.Update(0.02f);
			highest = Mathf.Max(highest, spring.Value);
		}
		Assert.True(highest > 1.1f);
		Assert.Equal(1, spring.Value, 3);
		Assert.True(spring.Strain < 0.001f);

		VectorSpring vector = new VectorSpring();
		vector.Reset(Vector3.zero, new Vector3(2, 0, -1));
		// At reset the strain exceeds the distance to the target, sqrt(5), about 2.24.
		Assert.True(vector.Strain > 2);
		for (int i = 0; i < 300; i++)
		{
			vector.Update(0.02f);
		}
		Assert.True((vector.Value - new Vector3(2, 0, -1)).magnitude < 0.001f);
		Assert.True(vector.Strain < 0.01f);
	}

	[Fact]
	public void WordWrapBreaksAtSpacesAndCamelCaseGetsSpaces()
	{
		// With width 10, "the quick" fits in 9 characters, while adding " brown" would make 15.
		Assert.Equal(new[] { "the quick", "brown fox", "jumps" }, MathUtils.WordWrap("the quick brown fox jumps", 10));
		// A word longer than the width, 11 characters against 5, is kept whole on its own line.
		Assert.Equal(new[] { "a", "unbreakable", "b" }, MathUtils.WordWrap("a unbreakable b", 5));
		Assert.Empty(MathUtils.WordWrap("", 10));
		Assert.Equal("Big Drop", MathUtils.ConvertCamelCase("BigDrop"));
		Assert.Equal("Feather Storm Two", MathUtils.ConvertCamelCase("FeatherStormTwo"));
		Assert.Equal("Gate", MathUtils.ConvertCamelCase("Gate"));
	}

	[Fact]
	public void EditionSwitchesFollowTheBundleIdentifier()
	{
		World.Fresh();
		// A fresh world runs as the lite edition, whose prefix and app name are kept for
		// comparison.
		Assert.True(AppConfig.IS_LITE);
		string litePrefix = AppConfig.STOREKIT_PREFIX, liteName = AppConfig.OPENFEINT_APP_NAME;
		Assert.Equal("1108817", AppConfig.GET_LEADERBOARD_ID(0));
		Assert.Equal("1109037", AppConfig.GET_LEADERBOARD_ID(99));
		try
		{
			NSMainBundleBinding.setBundleIdentifier(AppConfig.MARKET_FULL_ID);
			Assert.False(AppConfig.IS_LITE);
			// The full edition's prefix lacks the "lite_" ending and its app name lacks " Lite".
			Assert.Equal(litePrefix, AppConfig.STOREKIT_PREFIX + "lite_");
			Assert.Equal("1108357", AppConfig.GET_LEADERBOARD_ID(5));
			Assert.Equal(liteName, AppConfig.OPENFEINT_APP_NAME + " Lite");
			// A bundle id ending in "hdlite" is lite again, with empty leaderboard and Flurry ids.
			NSMainBundleBinding.setBundleIdentifier(AppConfig.MARKET_FULL_ID + "hdlite");
			Assert.True(AppConfig.IS_LITE);
			Assert.Equal(string.Empty, AppConfig.GET_LEADERBOARD_ID(0));
			Assert.Equal(string.Empty, AppConfig.FLURRY_ID);
		}
		finally
		{
			// Restores the lite bundle id even when an assertion above throws.
			NSMainBundleBinding.setBundleIdentifier(AppConfig.MARKET_FULL_ID + "lite");
		}
	}
}
