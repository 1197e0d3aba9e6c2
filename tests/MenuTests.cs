/*
 * Drives the menu side of the game through the test harness with xUnit facts: boot and remote
 * config, restoring progress from the server, the scene stack, the main menu, the news dialog, the
 * story intro, tier select in lite and full editions, level select, the feather suit reward and
 * the options page. Each fact builds the world with World.Boot, or with World.Fresh followed by
 * World.Start. Facts set Persistence values before navigating, so the scene reads them when it
 * starts. Scene loads and timed behaviour only advance when frames are stepped with
 * EngineHost.Step or Host.StepUntil, so every assertion waits behind such a step.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void BootAsksTheServerAppliesTheRemoteConfigAndKeepsIt()
	{
		// These asserts only pass if boot has already applied the server's config: the gold skin's
		// title and its 450 price, and the first bank entry carrying STOREKIT_PREFIX.
		DirectorScript director = World.Boot();
		Assert.False(director.IsLoadingScene);
		Assert.Equal(0, Persistence.GetMoney());
		ShopItemDatabase.ShopItem gold = director.ShopItemDatabase.FindSkinByID("skin_gold");
		Assert.Equal("Golden Egg", gold.title);
		Assert.Equal(450, gold.coins);
		Assert.Equal(AppConfig.STOREKIT_PREFIX + "coins_500", director.ShopItemDatabase.bank[0].uniqueIdentifier);

		// next boot with the server gone: the kept config is applied again
		Object.Destroy(director.gameObject);
		// Object.Destroy takes effect at the end of a frame, so one frame is stepped before a
		// second director is started.
		EngineHost.Step(1, Host.Frame);
		// Port 1 on loopback is expected to refuse the connection, so the fetch fails and the
		// title asserted next can only come from the kept copy.
		System.Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:1");
		director = World.Start();
		Assert.Equal("Golden Egg", director.ShopItemDatabase.FindSkinByID("skin_gold").title);
	}

	[Fact]
	public void BootOfANewPlayerRestoresTheServerCopyOfTheProgress()
	{
		DirectorScript director = World.Boot();
		Persistence.SetMoney(321);
		Persistence.UpdateUnlockedFeathers(new List<int> { 4, 5 });
		// The save needs two stepped frames to go out. Deleting all PlayerPrefs afterwards removes
		// the local copy, so the 321 coins and feathers 4 and 5 read after World.Start must have
		// come back from the server.
		director.SavePersistenceToServer();
		EngineHost.Step(2, Host.Frame);
		Object.Destroy(director.gameObject);
		EngineHost.Step(1, Host.Frame);
		PlayerPrefs.DeleteAll();

		World.Start();
		Assert.Equal(321, Persistence.GetMoney());
		Assert.Equal(new List<int> { 4, 5 }, Persistence.GetUnlockedFeathers());
	}

	[Fact]
	public void SceneFlowStacksScenesAndShowsTheLoadScreenBeforeALevel()
	{
		DirectorScript director = World.Boot();
		// Each Goto names the scene it expects next. Shop opens FeatherSuit, two backs return
		// through Shop to the main menu, and Options then backs out to the main menu, so the
		// history behaves as a stack.
		World.Goto(director.LoadShop, "Shop");
		World.Goto(director.LoadFeatherSuit, "FeatherSuit");
		World.Goto(director.FadeToPreviousScene, "Shop");
		World.Goto(director.FadeToPreviousScene, Scenes.MainMenu);
		World.Goto(director.LoadOptions, "Options");
		World.Goto(director.FadeToPreviousScene, Scenes.MainMenu);

		// With a feather suit part pending, asking for tier 0's level select shows FeatherSuit
		// first. Going back from there lands on LevelSelect, not on the main menu.
		Persistence.SetFeatherSuitPartPending(true);
		World.Goto(() => director.ShowLevelSelect(0), "FeatherSuit");
		World.Goto(director.FadeToPreviousScene, "LevelSelect");

		// The loading flag must turn true before A-BigDrop is reported loaded with the flag
		// cleared again, which is how the load screen is detected in front of the level.
		director.GotoLevel(0, 1);
		Assert.True(Host.StepUntil(() => director.IsLoadingScene));
		Assert.True(Host.StepUntil(() => Application.loadedLevelName == "A-BigDrop" && !director.IsLoadingScene));
	}

	[Fact]
	public void MainMenuShowsTheSkinAndButtonsAndOpensThePages()
	{
		World.Fresh();
		// The skin is equipped between Fresh and Start so the main menu builds its character
		// already wearing it.
		Persistence.EquipSkin("skin_dots");
		World.Start();
		// All output from 300 frames of the menu is captured, and the word Exception must not
		// appear anywhere in it.
		Assert.DoesNotContain("Exception", World.Printed(() => EngineHost.Step(300, Host.Frame)));
		MainMenuController menu = World.Find<MainMenuController>();
		// The material on the child node Original007 of the character's first child carries the
		// equipped skin's id as its name.
		Assert.Equal("skin_dots", menu.character.transform.GetChild(0).FindChild("Original007").renderer.material.name);
		Assert.True(menu.openFeintButton.active);
		Assert.False(menu.resetSign.active);
		Assert.False(menu.gameCenterButton.active);
		Assert.Contains("Web view: Facebook", World.Printed(() => World.Tap("Facebook")));
		Assert.Contains("Web view: Twitter", World.Printed(() => World.Tap("Twitter")));
		// On a fresh world the intro has not been seen, so Play leads to StoryIntro rather than
		// tier select.
		World.Goto(() => World.Tap("Play"), "StoryIntro");

		// ALLOW_RESET is only true while the main menu reloads. The reset sign is created during
		// that load, so it can still be tapped after the flag is set back to false.
		AppConfig.ALLOW_RESET = true;
		World.Goto(DirectorScript.Instance.LoadMainMenu, Scenes.MainMenu);
		AppConfig.ALLOW_RESET = false;
		World.Tap("Reset");
		// Reset clears progress, and the intro-seen flag is the value checked here.
		Assert.False(Persistence.HasIntroBeenSeen());
	}

	[Fact]
	public void NewsAreFetchedWrappedBrowsedAndOpened()
	{
		World.Boot();
		EngineHost.Step(2, Host.Frame);
		MainMenuController menu = World.Find<MainMenuController>();
		UINewsDialog dialog = menu.newsDialog;
		// The placeholder headline is shown at once. The three frames stepped next let the fetch
		// finish.
		World.Tap("News");
		Assert.Equal("Looking for news!", dialog.headline.text);
		EngineHost.Step(3, Host.Frame);

		// The dialog opens on the last of the two entries, which is why Prev is active and Next is
		// not.
		Assert.Equal(2, News.Entries.Count);
		Assert.Equal("Golden Egg", dialog.headline.text);
		Assert.True(dialog.prevButton.active);
		Assert.False(dialog.nextButton.active);
		World.Tap("Prev");
		Assert.Equal("New world", dialog.headline.text);
		World.Tap("Next");
		Assert.Equal("Golden Egg", dialog.headline.text);
		World.Tap("Prev");
		// The body of the first entry is word-wrapped across the dialog's lines; the first two
		// wrapped lines are checked.
		Assert.Equal("A new world of nine levels is", dialog.lines[0].text);
		Assert.Equal("out now, with windmills, gears", dialog.lines[1].text);
		// Ok opens the link of the entry on screen and then hides the dialog.
		Assert.Contains("OpenURL: http://www.game-homepage.example/news/1", World.Printed(() => World.Tap("Ok")));
		Assert.False(dialog.gameObject.active);

		menu.SendMessage("ShowNews");
		// News.Update is fed an empty news array directly, and the reopened dialog then shows its
		// no-news headline.
		News.Update("{\"news\":[]}");
		Assert.Equal("No news at the moment!", dialog.headline.text);
	}

	[Fact]
	public void StoryIntroFastForwardsTurnsPagesMovesTheCameraAndReturns()
	{
		DirectorScript director = World.Boot();
		// ShowTierSelectOrIntro goes to the intro on a fresh boot and marks the intro as seen
		// right away.
		World.Goto(director.ShowTierSelectOrIntro, "StoryIntro");
		Assert.True(Persistence.HasIntroBeenSeen());
		IntroController intro = World.Find<IntroController>();
		Assert.True(intro.pages[0].gameObject.active);
		Assert.False(intro.pages[1].gameObject.active);

		// The first Next only fast-forwards page 0 to its end. The second Next turns to page 1.
		World.Tap("Next");
		Assert.True(intro.pages[0].AtEnd);
		intro.SendMessage("Next");
		Assert.True(intro.pages[1].gameObject.active);
		EngineHost.Step(120, Host.Frame);
		// After 120 frames the camera carrier has moved to x of about 10, checked to one decimal
		// place.
		Assert.Equal(10, intro.camTram.transform.position.x, 1);

		// Four more Next messages run through the remaining pages, after which TierSelect is
		// loaded.
		intro.SendMessage("Next");
		intro.SendMessage("Next");
		intro.SendMessage("Next");
		intro.SendMessage("Next");
		Assert.True(Host.StepUntil(() => Application.loadedLevelName == "TierSelect"));
	}

	[Fact]
	public void TierSelectSwipesAndATapOnTierZeroOpensItsLevels()
	{
		DirectorScript director = World.Boot();
		World.Goto(director.ShowTierSelect, "TierSelect");
		TierSelectController controller = World.Find<TierSelectController>();
		TierSheet[] sheets = (TierSheet[])Object.FindObjectsOfType(typeof(TierSheet));
		// Six tier sheets are built, and only sheet 0 starts without its lock shown.
		Assert.Equal(6, sheets.Length);
		Assert.False(sheets[0].lockRoot.gameObject.active);
		Assert.True(sheets[1].lockRoot.gameObject.active);
		Assert.Equal("Meadow", controller.tierNameText.text);

		// A 100-pixel drag to the left moves on to the next tier. The drag back to the right
		// returns to Meadow.
		Host.Touch(TouchPhase.Began, new Vector2(400, 160));
		Host.Touch(TouchPhase.Moved, new Vector2(300, 160));
		Host.Touch(TouchPhase.Ended, new Vector2(300, 160));
		Assert.Equal("Farmyard", controller.tierNameText.text);
		Host.Touch(TouchPhase.Began, new Vector2(100, 160));
		Host.Touch(TouchPhase.Moved, new Vector2(200, 160));
		Host.Touch(TouchPhase.Ended, new Vector2(200, 160));
		Assert.Equal("Meadow", controller.tierNameText.text);
		// The 120 frames let the sheets settle before the tap at (240, 160), which must open tier
		// 0's level select.
		EngineHost.Step(120, Host.Frame);

		Host.Tap(new Vector2(240, 160));
		Assert.True(Host.StepUntil(() => Application.loadedLevelName == "LevelSelect"));
	}

	[Fact]
	public void LiteEditionAsksToBuyTheFullVersionForOtherTiers()
	{
		DirectorScript director = World.Boot();
		// CompleteLite is set before entering, so the buy-full-version dialog is shown as soon as
		// the scene opens.
		TierSelectController.CompleteLite = true;
		World.Goto(director.ShowTierSelect, "TierSelect");
		UITextDialog dialog = World.Find<UITextDialog>();
		Assert.Equal("Buy full version !", dialog.text.text);
		Assert.Contains("market://details?id=" + AppConfig.MARKET_FULL_ID, World.Printed(() => World.Tap("Confirm")));

		TierSheet[] sheets = (TierSheet[])Object.FindObjectsOfType(typeof(TierSheet));
		SwipeTo(1);
		EngineHost.Step(2, Host.Frame);
		// Tapping the locked tier 1 sheet in the lite edition offers the market page rather than
		// an unlock, and the scene stays on TierSelect.
		sheets[1].SendMessage("Tapped");
		Assert.Equal("World Locked", World.Find<UITextDialog>().headline.text);
		Assert.Contains("market://details?id=" + AppConfig.MARKET_FULL_ID, World.Printed(() => World.Tap("Confirm")));
		Assert.Equal("TierSelect", Application.loadedLevelName);
	}

	/// <summary>
	/// Starts at x 400 and moves 100 pixels further left for each step: index 1 gives a move to
	/// 300, index 2 moves to 300 then 200. The end point is x 300 whatever the index.
	/// </summary>
	static void SwipeTo(int index)
	{
		Host.Touch(TouchPhase.Began, new Vector2(400, 160));
		for (int i = 0; i < index; i++)
		{
			Host.Touch(TouchPhase.Moved, new Vector2(300 - 100 * i, 160));
		}
		Host.Touch(TouchPhase.Ended, new Vector2(300, 160));
	}

	[Fact]
	public void FullEditionUnlocksATierWithFeathersAndCoins()
	{
		World.Fresh();
		// The full edition's bundle id is set before Start; RuleTests shows this turns IS_LITE
		// off.
		NSMainBundleBinding.setBundleIdentifier(AppConfig.MARKET_FULL_ID);
		PlayerPrefs.SetInt("NewVersion", 0);
		DirectorScript director = World.Start();
		World.Goto(director.ShowTierSelect, "TierSelect");
		TierSheet sheet = ((TierSheet[])Object.FindObjectsOfType(typeof(TierSheet)))[1];
		SwipeTo(1);
		EngineHost.Step(120, Host.Frame);

		// With no feathers the first tap stops at the feather check.
		sheet.SendMessage("Tapped");
		Assert.Equal("Not enough feathers !", World.Find<UITextDialog>().text.text);
		World.Tap("Confirm");
		// Twenty-five feathers (1 through 25) pass the feather check, but with 0 coins the dialog
		// turns to Get Coins.
		Persistence.UpdateUnlockedFeathers(new List<int>(Range(1, 25)));
		Persistence.SetFeatherSuitPartPending(false);
		sheet.SendMessage("Tapped");
		Assert.Equal("Get Coins", World.LastDialog().confirmButtonText.text);
		World.Tap("Cancel");
		// With 600 coins the dialog offers the 500-coin unlock. Confirming leaves 100 coins,
		// unlocks tier 1 and opens its level select.
		Persistence.SetMoney(600);
		sheet.SendMessage("Tapped");
		Assert.Equal("Use 500 coins ?", World.Find<UITextDialog>().text.text);
		World.Tap("Confirm");
		Assert.False(Persistence.IsTierLocked(1));
		Assert.Equal(100, Persistence.GetMoney());
		Assert.True(Host.StepUntil(() => Application.loadedLevelName == "LevelSelect"));
		Assert.Equal(1, director.CurrentSelectedTier);
	}

	/// <summary>
	/// Yields count consecutive ints starting at from; Range(1, 25) gives 1 through 25.
	/// </summary>
	static IEnumerable<int> Range(int from, int count)
	{
		for (int i = 0; i < count; i++)
		{
			yield return from + i;
		}
	}

	[Fact]
	public void LevelSelectShowsLocksScoresMedalsAndOpensOnlyOpenLevels()
	{
		DirectorScript director = World.Boot();
		// Level 0 of tier 0 gets a best score of 1200 and 2 medals, and feathers 1 to 5 are marked
		// collected.
		Persistence.ImproveLevelStats(0, 0, 1200, 2);
		Persistence.UpdateUnlockedFeathers(new List<int> { 1, 2, 3, 4, 5 });
		World.Goto(() => director.ShowLevelSelect(0), "LevelSelect");
		Dictionary<string, LevelButton> buttons = new Dictionary<string, LevelButton>();
		foreach (LevelButton b in (LevelButton[])Object.FindObjectsOfType(typeof(LevelButton)))
		{
			// Buttons are keyed by the number they display, "1" to "9".
			buttons[b.numberText.text] = b;
		}
		Assert.Equal(9, buttons.Count);
		// Level 1 shows its 1200 score and its second star. Level 2 is open because level 1 has
		// been played, and level 3 stays locked.
		Assert.True(buttons["1"].scoreText.gameObject.active);
		Assert.Equal("1200", buttons["1"].scoreText.text);
		Assert.True(buttons["1"].stars[1].gameObject.active);
		Assert.False(buttons["1"].feather.active);
		Assert.False(buttons["2"].padLock.active);
		Assert.True(buttons["2"].feather.active);
		Assert.True(buttons["3"].padLock.active);

		LevelSelectController grid = World.Find<LevelSelectController>();
		// Running Start again with 4 columns adds a second set of buttons. Only the new ones go
		// into spots, and 9 distinct positions means no two of them overlap.
		grid.columns = 4;
		grid.SendMessage("Start");
		HashSet<Vector3> spots = new HashSet<Vector3>();
		foreach (LevelButton b in (LevelButton[])Object.FindObjectsOfType(typeof(LevelButton)))
		{
			if (!buttons.ContainsValue(b))
			{
				spots.Add(b.transform.localPosition);
			}
		}
		Assert.Equal(9, spots.Count);

		// A locked level ignores the tap even after 60 frames. Level 2 is open and loads
		// A-BigDrop.
		buttons["3"].SendMessage("Tapped");
		EngineHost.Step(60, Host.Frame);
		Assert.Equal("LevelSelect", Application.loadedLevelName);
		buttons["2"].SendMessage("Tapped");
		Assert.True(Host.StepUntil(() => Application.loadedLevelName == "A-BigDrop"));
	}

	[Fact]
	public void FeatherSuitShowsPartsAndPaysAPendingRewardOnce()
	{
		DirectorScript director = World.Boot();
		// Thirty collected feathers leave a suit part pending before the scene opens.
		Persistence.UpdateUnlockedFeathers(new List<int>(Range(1, 30)));
		Assert.True(Persistence.IsNewFeatherSuitPartPending());
		World.Goto(director.LoadFeatherSuit, "FeatherSuit");
		FeatherSuitController suit = World.Find<FeatherSuitController>();
		// Opening the feather suit pays the 10-coin reward from 0, shows the first part and
		// reports 70 feathers still to go.
		Assert.Equal(10, Persistence.GetMoney());
		Assert.True(suit.parts[0].active);
		Assert.False(suit.parts[1].active);
		Assert.Equal("70", suit.feathersToGoText.text);
		Assert.Equal("Good Job !\nYou got a piece !", suit.title.text);

		World.Goto(director.LoadMainMenu, Scenes.MainMenu);
		World.Goto(director.LoadFeatherSuit, "FeatherSuit");
		// A second visit pays nothing more and hides the reward.
		Assert.Equal(10, Persistence.GetMoney());
		Assert.False(World.Find<FeatherSuitController>().reward.active);
	}

	[Fact]
	public void OptionsTogglesFacebookAndTheServerRefusesTheUnlockCode()
	{
		DirectorScript director = World.Boot();
		World.Goto(director.LoadOptions, "Options");
		OptionsController options = World.Find<OptionsController>();
		TextMesh label = options.facebookOption.GetComponent<TextMesh>();
		Assert.Equal("Login to Facebook", label.text);
		// Each Facebook tap flips the login state, and the label follows it.
		World.Tap("Facebook");
		Assert.Equal("Logout of Facebook", label.text);
		World.Tap("Facebook");
		Assert.Equal("Login to Facebook", label.text);

		string shown = World.Printed(() =>
		{
			for (int i = 0; i < 200; i++)
			{
				// Alternating acceleration between (1, 1, 0) and zero on every frame for 200
				// frames simulates shaking, which opens the reviewers' unlock prompt.
				EngineHost.SetAcceleration(i % 2 == 0 ? new Vector3(1, 1, 0) : Vector3.zero);
				EngineHost.Step(1, Host.Frame);
			}
		});
		Assert.Contains("Prompt: Reviewers Unlock", shown);
		shown = World.Printed(() =>
		{
			// The code typed into the prompt is rejected by the server. The three frames let the
			// reply arrive, the failure is printed and the money stays 0.
			EtceteraAndroidManager.promptFinishedWithText("LETMEIN");
			EngineHost.Step(3, Host.Frame);
		});
		Assert.Contains("Unlock Failed: The unlock code was invalid.", shown);
		Assert.Equal(0, Persistence.GetMoney());
	}
}
