/*
 * Builds each menu scene in code when a scene of that name loads. Build picks a builder by scene
 * name, and a name it doesn't know, level scenes included, builds nothing. Every builder first
 * calls Root, which makes a separate orthographic UI camera and an empty root. It then adds the
 * scene's controller to that root and fills the controller's fields with nodes, text meshes and
 * buttons made by the Scenes helpers. Where a controller copies one item many times, the item is
 * built once as an ordinary child of the root and handed over in a prefab field.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The menu scenes, built the way Scenes builds the Director and the level: just the objects and
/// fields that the menu scripts look up, and a button on each control they take a message from.
/// </summary>
public static class Menus
{
	/// <summary>
	/// The camera is a top-level object at z -10, tagged UICamera, and is not a child of the
	/// returned root. An orthographic size of 16 shows 16 units above and below its centre, so
	/// buttons placed between y 13 and y -13 stay on screen vertically.
	/// </summary>
	static GameObject Root(string name)
	{
		GameObject ui = Scenes.Node("UI Camera", null, new Vector3(0, 0, -10));
		ui.tag = "UICamera";
		Camera camera = ui.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 16;
		return Scenes.Node(name, null);
	}

	public static void Build(string name)
	{
		// MainMenu is matched through the shared constant, so it stays equal to the name Scenes
		// and Program load; the other cases are literal scene names.
		switch (name)
		{
		case Scenes.MainMenu: MainMenu(); break;
		case "TierSelect": TierSelect(); break;
		case "LevelSelect": LevelSelect(); break;
		case "Shop": Shop(); break;
		case "Options": Options(); break;
		case "FeatherSuit": FeatherSuit(); break;
		case "StoryIntro": Intro(); break;
		}
	}

	static void MainMenu()
	{
		GameObject root = Root("MainMenu");
		MainMenuController menu = root.AddComponent<MainMenuController>();
		// The character is a child of the menu root and is set to draw through the UI camera.
		menu.character = Scenes.Character(root);
		menu.character.useUICamera = true;
		// Play and Reset pass a null receiver, while the link buttons and News send their messages
		// to the menu root itself.
		Scenes.Button("Play", root, "ShowTierSelectOrIntro", null, new Vector3(0, -8, 0));
		Scenes.Button("Facebook", root, "Facebook", root, new Vector3(-20, -13, 0));
		Scenes.Button("Twitter", root, "Twitter", root, new Vector3(-17, -13, 0));
		Scenes.Button("News", root, "ShowNews", root, new Vector3(20, 12, 0));
		// These two are plain nodes with no collider or ButtonMessage, so tapping them sends
		// nothing; they only fill the controller's fields.
		menu.gameCenterButton = Scenes.Node("GameCenter", root);
		menu.openFeintButton = Scenes.Node("OpenFeint", root);
		menu.resetSign = Scenes.Button("Reset", root, "ResetProgress", null, new Vector3(20, -13, 0)).gameObject;
		menu.newsSign = Scenes.Node("NewsSign", root);
		// At local z -5 the news dialog sits between the UI camera at z -10 and the menu buttons
		// at z 0.
		GameObject dialog = Scenes.Node("NewsDialog", root, new Vector3(0, 0, -5));
		UINewsDialog news = dialog.AddComponent<UINewsDialog>();
		// Each dialog button sends its message to the dialog object, where UINewsDialog sits.
		news.prevButton = Scenes.Button("Prev", dialog, "Prev", dialog, new Vector3(-8, -6, 0)).gameObject;
		news.nextButton = Scenes.Button("Next", dialog, "Next", dialog, new Vector3(8, -6, 0)).gameObject;
		news.okButton = Scenes.Button("Ok", dialog, "Confirm", dialog, new Vector3(0, -6, 0)).gameObject;
		news.okButtonText = Scenes.Text("OkText", news.okButton);
		news.waitTrail = Scenes.Node("Wait", dialog);
		news.headline = Scenes.Text("Headline", dialog);
		// Four text lines with a limit of 30 characters each.
		news.lines = new List<TextMesh> { Scenes.Text("Line0", dialog), Scenes.Text("Line1", dialog), Scenes.Text("Line2", dialog), Scenes.Text("Line3", dialog) };
		news.maxCharsPerLine = 30;
		menu.newsDialog = news;
	}

	/// <summary>
	/// A text mesh that also carries a ColorPulsator on its own object.
	/// </summary>
	static TextMesh Pulsing(string name, GameObject parent)
	{
		TextMesh text = Scenes.Text(name, parent);
		text.gameObject.AddComponent<ColorPulsator>();
		return text;
	}

	static void TierSelect()
	{
		GameObject root = Root("TierSelect");
		TierSelectController controller = root.AddComponent<TierSelectController>();
		controller.tierDatabase = root.AddComponent<TierMenuDatabase>();
		// One menu entry per tier in DataScript.Tiers, in the same order, with only the title
		// copied over.
		foreach (DataScript.TierInfo tier in DataScript.Tiers)
		{
			controller.tierDatabase.tiers.Add(new TierMenuDatabase.TierMenuInfo { title = tier.title });
		}
		// Behind z 15, where the game moves its dialogs (+20 from the prefab's z -5).
		controller.scrollingRoot = Scenes.Node("Scrolling", Scenes.Node("Sheets", root, new Vector3(0, 0, 20))).transform;
		controller.tierNameText = Scenes.Text("TierName", root);
		controller.sheetSize = 30;

		// The tier sheet is built once and given to the controller as tierPicturePrefab; it is a
		// child of the root, not an object made by Scenes.Prefab.
		GameObject sheetObject = Scenes.Node("Sheet", root);
		TierSheet sheet = sheetObject.AddComponent<TierSheet>();
		sheet.medals = new List<GameObject> { Scenes.Node("Bronze", sheetObject), Scenes.Node("Silver", sheetObject), Scenes.Node("Gold", sheetObject) };
		sheet.textureHolder = Scenes.Visual("Picture", sheetObject);
		sheet.titleMesh = Scenes.Text("Title", sheetObject);
		sheet.titleShadowMesh = Scenes.Text("TitleShadow", sheetObject);
		// Everything shown for a locked tier (the sign, the pulsing coin and feather counts and
		// their models) hangs under lockRoot.
		sheet.lockRoot = Scenes.Node("Lock", sheetObject).transform;
		sheet.UnlockableSign = Scenes.Node("Unlockable", sheet.lockRoot.gameObject);
		sheet.medalText = Scenes.Text("Medals", sheetObject);
		sheet.medalTextShadow = Scenes.Text("MedalsShadow", sheetObject);
		sheet.coinsNeededText = Pulsing("CoinsNeeded", sheet.lockRoot.gameObject);
		sheet.feathersNeededText = Pulsing("FeathersNeeded", sheet.lockRoot.gameObject);
		sheet.coinModel = Scenes.Visual("Coin", sheet.lockRoot.gameObject).renderer;
		sheet.featherModel = Scenes.Visual("Feather", sheet.lockRoot.gameObject).renderer;
		// A 20 by 20 box makes the whole sheet tappable, and the ButtonMessage sends "Tapped" to
		// the sheet object itself, where TierSheet sits.
		sheetObject.AddComponent<BoxCollider>().size = new Vector3(20, 20, 1);
		ButtonMessage tap = sheetObject.AddComponent<ButtonMessage>();
		tap.messageWhenTapped = "Tapped";
		tap.overrideReceiver = sheetObject;
		controller.tierPicturePrefab = sheet;
	}

	static void LevelSelect()
	{
		GameObject root = Root("LevelSelect");
		LevelSelectController controller = root.AddComponent<LevelSelectController>();
		// A 3 by 3 grid gives nine level buttons, with a grid size of 6 units on each axis.
		controller.rows = 3;
		controller.columns = 3;
		controller.buttonGridSize = new Vector2(6, 6);
		controller.springInterval = 0.05f;
		GameObject buttonObject = Scenes.Node("LevelButton", root);
		LevelButton button = buttonObject.AddComponent<LevelButton>();
		button.feather = Scenes.Node("Feather", buttonObject);
		button.scoreText = Scenes.Text("Score", buttonObject);
		button.padLock = Scenes.Node("Lock", buttonObject);
		button.numberText = Scenes.Text("Number", buttonObject);
		button.stars = new List<Transform> { Scenes.Node("Star1", buttonObject).transform, Scenes.Node("Star2", buttonObject).transform, Scenes.Node("Star3", buttonObject).transform };
		button.frame = Scenes.Node("Frame", buttonObject).transform;
		SpringOnStart spring = buttonObject.AddComponent<SpringOnStart>();
		// The spring's start point lies 20 units below the root.
		spring.startTranform = Scenes.Node("SpringStart", root, new Vector3(0, -20, 0)).transform;
		spring.springIsActive = true;
		// The 5 by 5 box is smaller than the 6 unit grid size, so neighbouring buttons' boxes keep
		// a 1 unit gap.
		buttonObject.AddComponent<BoxCollider>().size = new Vector3(5, 5, 1);
		ButtonMessage tap = buttonObject.AddComponent<ButtonMessage>();
		tap.messageWhenTapped = "Tapped";
		tap.overrideReceiver = buttonObject;
		controller.levelButtonPrefab = button;
	}

	/// <summary>
	/// A button whose message goes to its parent, with an AudioSource and an AudioAction on the
	/// same object.
	/// </summary>
	static GameObject Tab(string name, GameObject parent, string message, Vector3 localPosition)
	{
		GameObject tab = Scenes.Button(name, parent, message, parent, localPosition).gameObject;
		tab.AddComponent<AudioSource>();
		tab.AddComponent<AudioAction>();
		return tab;
	}

	static void Shop()
	{
		GameObject root = Root("Shop");
		ShopController shop = root.AddComponent<ShopController>();
		// itemsRoot also becomes the PageSwiper's scrolling root below, so the swiper moves the
		// same transform the shop fills with items.
		shop.itemsRoot = Scenes.Node("Items", root).transform;
		shop.shopItemPrefab = Scenes.ShopItem(root);
		shop.bankWaitDialog = Scenes.Node("BankWait", root);
		shop.bankWaitText = Scenes.Text("BankWaitText", shop.bankWaitDialog);
		shop.progressIndicator = Scenes.Node("Progress", shop.bankWaitDialog);
		shop.backButton = Scenes.Button("Back", root, "BackButtonTapped", root, new Vector3(-20, 12, 0)).gameObject;
		shop.tab1 = Tab("Tab1", root, "ShowTab1", new Vector3(-8, 12, 0));
		shop.tab2 = Tab("Tab2", root, "ShowTab2", new Vector3(0, 12, 0));
		shop.tab3 = Tab("Tab3", root, "ShowTab3", new Vector3(8, 12, 0));
		shop.newsletterButtonPrefab = Scenes.Node("Newsletter", root);
		// The newsletter button is a scene node, while this one comes from Scenes.Prefab.
		shop.flurryClipsButtonPrefab = Scenes.Prefab("FlurryClips");
		shop.pageSwiper = root.AddComponent<PageSwiper>();
		shop.pageSwiper.scrollingRoot = shop.itemsRoot;
	}

	static void Options()
	{
		GameObject root = Root("Options");
		// The toggle button gets a TextMesh on its own object, next to the renderer Scenes.Button
		// already put there.
		GameObject facebook = Scenes.Button("Facebook", root, "FacebookToggle", root, new Vector3(0, 4, 0)).gameObject;
		facebook.AddComponent<TextMesh>();
		root.AddComponent<OptionsController>().facebookOption = facebook;
	}

	static void FeatherSuit()
	{
		GameObject root = Root("FeatherSuit");
		FeatherSuitController suit = root.AddComponent<FeatherSuitController>();
		suit.parts = new List<GameObject>();
		// Four parts, Part0 to Part3, placed one unit apart along x.
		for (int i = 0; i < 4; i++)
		{
			suit.parts.Add(Scenes.Node("Part" + i, root, new Vector3(i, 0, 0)));
		}
		// The effect is a ParticleEmitter on a plain child node.
		suit.effect = Scenes.Node("Effect", root).AddComponent<ParticleEmitter>();
		suit.reward = Scenes.Node("Reward", root);
		suit.rewardAmountText = Scenes.Text("RewardAmount", suit.reward);
		suit.title = Scenes.Text("Title", root);
		suit.currentFeathersText = Scenes.Text("Current", root);
		suit.feathersToGoText = Scenes.Text("ToGo", root);
		suit.allFeathersText = Scenes.Text("All", root);
		suit.nextPieceInfoRoot = Scenes.Node("NextPiece", root);
	}

	static void Intro()
	{
		GameObject root = Root("StoryIntro");
		IntroController intro = root.AddComponent<IntroController>();
		Scenes.Button("Next", root, "Next", root, new Vector3(20, -13, 0));
		GameObject tram = Scenes.Node("CameraTram", root);
		intro.camTram = tram.AddComponent<MultiTram>();
		intro.camTram.otherTransforms = new List<Transform>();
		intro.pages = new List<EventTimer>();
		// Each of the three passes adds one camera stop and one page; stops are numbered from 1,
		// at x 10, 20 and 30, while pages are numbered from 0.
		for (int i = 0; i < 3; i++)
		{
			intro.camTram.otherTransforms.Add(Scenes.Node("CameraStop" + (i + 1), root, new Vector3(10 * (i + 1), 0, 0)).transform);
			GameObject page = Scenes.Node("Page" + i, root);
			EventTimer timer = page.AddComponent<EventTimer>();
			timer.loopTime = 0;
			GameObject text = Scenes.Node("Text", page);
			text.AddComponent<AudioSource>();
			text.AddComponent<AudioAction>();
			// Each page's timer holds a single event at 3.01 seconds, aimed at the page's Text
			// node, which carries the AudioSource and AudioAction.
			timer.events = new List<EventTimer.TimedEvent> { new EventTimer.TimedEvent { receiver = text, time = 3.01f } };
			intro.pages.Add(timer);
		}
	}
}
