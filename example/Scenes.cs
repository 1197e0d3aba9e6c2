// The host's part: what the engine would load from scene and prefab files, built in code with just the
// objects and fields that the scripts look up. Art is blank: renderers with empty materials, silent clips.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scenes
{
	/// <summary>
	/// The scene name Program loads first, and the one Build and Menus.Build test against.
	/// </summary>
	public const string MainMenu = "MainMenuWithEgg";
	public const string FirstLevel = "A-FirstFlight";

	/// <summary>
	/// Each is built on first use by its property and then kept for the rest of the run.
	/// </summary>
	static GameObject directorPrefab, ballModelPrefab;

	/// <summary>
	/// Makes Application.LoadLevel build the scenes below.
	/// </summary>
	public static void Install()
	{
		// Must run before the first Application.LoadLevel, since loading a scene then calls Build
		// with its name.
		EngineHost.SceneBuilder = Build;
	}

	/// <summary>
	/// The first scene holds the Director; a level scene holds its level; Menus builds the menu scenes.
	/// </summary>
	public static void Build(string name)
	{
		// The Director is made only when the main menu loads and none exists yet; loading the main
		// menu again later reuses the one already there.
		if (name == MainMenu && DirectorScript.Instance == null)
		{
			Object.Instantiate(DirectorPrefab);
		}
		// Every scene name goes to Menus.Build first; it builds nothing for a level name, so the
		// check below handles levels.
		Menus.Build(name);
		// A name counts as a level when DataScript has level info for it.
		if (DataScript.GetLevelInfo(name) != null)
		{
			BuildLevel(name);
		}
	}

	// ---- helpers ----

	public static GameObject Node(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		// A parented node is put at its parent's origin; an unparented node keeps the position new
		// GameObject gives it.
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
		}
		return go;
	}

	public static GameObject Node(string name, GameObject parent, Vector3 localPosition)
	{
		GameObject go = Node(name, parent);
		// With a null parent the local position is the world position.
		go.transform.localPosition = localPosition;
		return go;
	}

	public static GameObject Prefab(string name)
	{
		return EngineHost.MakePrefab(new GameObject(name));
	}

	public static GameObject Visual(string name, GameObject parent)
	{
		GameObject go = Node(name, parent);
		// Each call makes a new material named after the object, so no two visuals share one.
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = name };
		return go;
	}

	public static TextMesh Text(string name, GameObject parent)
	{
		GameObject go = Visual(name, parent);
		// Built on Visual, so each text mesh also has a MeshRenderer.
		return go.AddComponent<TextMesh>();
	}

	public static GUIText GuiText(string name, GameObject parent)
	{
		// Unlike Text, no renderer or material is added.
		return Node(name, parent).AddComponent<GUIText>();
	}

	public static ParticleEmitter Effect(string name)
	{
		return Prefab(name).AddComponent<ParticleEmitter>();
	}

	public static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}

	public static T Trigger<T>(GameObject go, float radius) where T : Collider
	{
		T c = go.AddComponent<T>();
		// Only a SphereCollider takes the radius; for a BoxCollider the caller sets the size
		// itself, as the out-of-bounds trigger does after passing 0.
		c.isTrigger = true;
		if (c is SphereCollider)
		{
			(c as SphereCollider).radius = radius;
		}
		return c;
	}

	/// <summary>
	/// A button that sends messageWhenTapped to receiver when its box is tapped through the UI camera.
	/// </summary>
	public static ButtonMessage Button(string name, GameObject parent, string message, GameObject receiver, Vector3 localPosition = default)
	{
		GameObject go = Visual(name, parent);
		go.transform.localPosition = localPosition;
		// The box keeps its default size, and the receiver may be null.
		go.AddComponent<BoxCollider>();
		ButtonMessage button = go.AddComponent<ButtonMessage>();
		button.messageWhenTapped = message;
		button.overrideReceiver = receiver;
		return button;
	}

	/// <summary>
	/// Where a world point shows on the screen through the main camera.
	/// </summary>
	public static Vector2 ScreenPoint(Vector3 world)
	{
		return ScreenPoint(world, Camera.main);
	}

	/// <summary>
	/// Where a world point shows on the screen through a camera, perspective or orthographic (the UI camera).
	/// </summary>
	public static Vector2 ScreenPoint(Vector3 world, Camera cam)
	{
		Quaternion r = cam.transform.rotation;
		// For a unit rotation the inverse is its conjugate, so negating x, y and z turns world
		// offsets into the camera's local frame, where z is depth.
		Quaternion inverse = new Quaternion(-r.x, -r.y, -r.z, r.w);
		Vector3 local = inverse * (world - cam.transform.position);
		// halfHeight is how many world units lie between the view's centre and its top edge at the
		// point's depth: the orthographic size, or depth times the tangent of half the vertical
		// field of view converted from degrees.
		float halfHeight = cam.orthographic ? cam.orthographicSize : local.z * (float)Math.Tan(cam.fov * 0.5f * Math.PI / 180);
		float aspect = (float)Screen.width / Screen.height;
		// Each axis maps -1..1 across the view to 0..screen size. For example, orthographic size
		// 16 on a 480 by 320 screen (aspect 1.5) puts local (12, 8) at x = (12 / 24 + 1) * 0.5 *
		// 480 = 360 and y = (8 / 16 + 1) * 0.5 * 320 = 240.
		return new Vector2((local.x / (halfHeight * aspect) + 1) * 0.5f * Screen.width, (local.y / halfHeight + 1) * 0.5f * Screen.height);
	}

	// ---- the Director ----

	public static GameObject DirectorPrefab
	{
		get
		{
			// Built once; later scene loads get the same prefab back.
			if (directorPrefab == null)
			{
				directorPrefab = BuildDirectorPrefab();
			}
			return directorPrefab;
		}
	}

	static GameObject BuildDirectorPrefab()
	{
		GameObject root = Prefab("Director");
		// Tagged Director, with DirectorScript, its AudioSource and a TouchDispatcher on one
		// object.
		root.tag = "Director";
		root.AddComponent<AudioSource>();
		DirectorScript director = root.AddComponent<DirectorScript>();
		root.AddComponent<TouchDispatcher>();

		director.fadeSheet = Node("FadeSheet", root).AddComponent<GUITexture>();
		director.menuMusic = Clip("MenuMusic");
		director.loadScreenRoot = Node("LoadScreen", root);
		director.loadBlinktext = Node("LoadText", director.loadScreenRoot);
		director.shopItemDatabasePrefab = BuildShopDatabase();

		// dialogs stand in front of the scene's other buttons
		GameObject textDialog = Prefab("TextDialog");
		// At z -5 the dialog is nearer than buttons at z 0 to a UI camera at z -10.
		textDialog.transform.position = new Vector3(0, 0, -5);
		UITextDialog dialog = textDialog.AddComponent<UITextDialog>();
		dialog.text = Text("Text", textDialog);
		dialog.headline = Text("Headline", textDialog);
		dialog.confirmButtonText = Text("ConfirmText", textDialog);
		dialog.image = Visual("Image", textDialog);
		dialog.maxCharsPerLine = 30;
		// Confirm at x 2 and Cancel at x -2 both send to the dialog object, where UITextDialog
		// sits.
		Button("Confirm", textDialog, "Confirm", textDialog, new Vector3(2, -3, 0));
		Button("Cancel", textDialog, "Cancel", textDialog, new Vector3(-2, -3, 0));
		director.textDialogPrefab = dialog;

		GameObject waitDialog = Prefab("WaitDialog");
		director.waitDialogPrefab = waitDialog.AddComponent<UIWaitDialog>();
		director.ShopOverlayPrefab = Prefab("ShopOverlay");
		return root;
	}

	static ShopItemDatabase.ShopItem Item(string id, string title, int coins, ShopItemDatabase.ShopItemType type)
	{
		// The skin material is named after the item id.
		return new ShopItemDatabase.ShopItem { uniqueIdentifier = id, title = title, coins = coins, type = type, skin = new Material { name = id } };
	}

	static ShopItemDatabase BuildShopDatabase()
	{
		ShopItemDatabase db = Prefab("ShopItemDatabase").AddComponent<ShopItemDatabase>();
		// Three skins at rising coin prices: 150, 300 and 600.
		db.skins.Add(Item("skin_dots", "Polka Dots", 150, ShopItemDatabase.ShopItemType.Skin));
		db.skins.Add(Item("skin_stripes", "Stripes", 300, ShopItemDatabase.ShopItemType.Skin));
		db.skins.Add(Item("skin_gold", "Gold", 600, ShopItemDatabase.ShopItemType.Skin));
		// Each upgrade has a base price of 100 and five level costs that double from 100 to 1600,
		// as many as the level dots ShopItem makes.
		foreach (string upgrade in new[] { "powershot", "holemagnet", "feathermagnet" })
		{
			ShopItemDatabase.ShopItem item = Item(upgrade, upgrade, 100, ShopItemDatabase.ShopItemType.UnlockInLevels);
			item.levelCosts = new List<int> { 100, 200, 400, 800, 1600 };
			db.extras.Add(item);
		}
		// The two coin bank items, with amounts 1 and 3.
		ShopItemDatabase.ShopItem small = Item("coins_500", "Bag of coins", 500, ShopItemDatabase.ShopItemType.BuyCoins);
		small.amount = 1;
		ShopItemDatabase.ShopItem large = Item("coins_2500", "Chest of coins", 2500, ShopItemDatabase.ShopItemType.BuyCoins);
		large.amount = 3;
		db.bank.Add(small);
		db.bank.Add(large);
		return db;
	}

	// ---- the ball, its model and its control ----

	public static GameObject BallModelPrefab
	{
		get
		{
			if (ballModelPrefab == null)
			{
				// Built once: EggModel holds an Animation, a Head with Eyes, and a visual child
				// that has a visual child of its own.
				ballModelPrefab = Prefab("EggModel");
				ballModelPrefab.AddComponent<Animation>();
				GameObject head = Node("Head", ballModelPrefab);
				Node("Eyes", head);
				GameObject egg = Visual("Original007", ballModelPrefab);
				Visual("Object018", egg);
			}
			return ballModelPrefab;
		}
	}

	public static BallCharacter Character(GameObject parent)
	{
		GameObject go = Node("Character", parent);
		// Each call makes a new character node, and all of them share the one cached model prefab.
		BallCharacter character = go.AddComponent<BallCharacter>();
		character.modelPrefab = BallModelPrefab;
		return character;
	}

	static BallBehavior BuildBall()
	{
		GameObject root = Prefab("Ball");
		root.tag = "Ball";
		// The ball body: tag Ball, layer DirectorScript.BALL_LAYER, mass 0.1 and a sphere of
		// radius 0.5.
		root.layer = DirectorScript.BALL_LAYER;
		root.AddComponent<Rigidbody>().mass = 0.1f;
		root.AddComponent<SphereCollider>().radius = 0.5f;
		root.AddComponent<AudioSource>();
		BallBehavior ball = root.AddComponent<BallBehavior>();
		GameObject pick = Node("Pick", root);
		// The Pick child is on layer 9 with a sphere of radius 1, twice the body's.
		pick.layer = 9;
		pick.AddComponent<SphereCollider>().radius = 1f;
		ball.character = Character(root);
		// stiff enough that the ball is back to full size when growing ends, with a small bounce
		ball.shrinkSpring.stiffness = 2000;
		ball.shrinkSpring.damping = 0.7f;
		ball.dropShadow = Visual("DropShadow", root).transform;
		GameObject magnet = Node("FeatherMagnet", root);
		// The magnet's trigger sphere, radius 1.5, reaches past both the body (0.5) and the Pick
		// sphere (1).
		Trigger<SphereCollider>(magnet, 1.5f);
		magnet.AddComponent<FeatherMagnet>();
		ball.featherMagnet = magnet.transform;
		ball.featherEffect = Node("FeatherEffect", root).AddComponent<ParticleEmitter>();
		ball.rewindEffectPrefab = Effect("RewindEffect");
		ball.openingSound = Clip("Opening");
		ball.soundShoot = Clip("Shoot");
		ball.soundWall = Clip("Wall");
		ball.soundFloor = Clip("Floor");
		return ball;
	}

	static BallControl BuildBallControl()
	{
		GameObject root = Prefab("BallControl");
		root.AddComponent<AudioSource>();
		// The slingshot control is returned through its BallControl type.
		BallControlNewSlingShot control = root.AddComponent<BallControlNewSlingShot>();
		control.powerStripe = Visual("PowerStripe", root);
		control.rubberbandEnd = Visual("RubberbandEnd", root);
		// The ant dot is a prefab of its own, with Dot and Tip visuals, handed to the control.
		GameObject dot = Prefab("AntDot");
		BallControlAntDot antDot = dot.AddComponent<BallControlAntDot>();
		antDot.dot = Visual("Dot", dot);
		antDot.tip = Visual("Tip", dot);
		control.antTrailPrefab = antDot;
		return control;
	}

	// ---- the level's prefabs ----

	public static HudPointMeter PointMeter(GameObject parent, GameObject receiverWhenDone)
	{
		GameObject go = Node("PointMeter", parent);
		HudPointMeter meter = go.AddComponent<HudPointMeter>();
		// Four bar colours: white, green, yellow and red.
		meter.barColors = new List<Color> { Color.white, Color.green, Color.yellow, Color.red };
		meter.starPrefab = Visual("Star", go);
		meter.fill = Visual("Fill", go);
		meter.starPopEffectPrefab = Effect("StarPop");
		// The HUD passes null here, the victory screen passes its own object.
		meter.receiverWhenDone = receiverWhenDone;
		return meter;
	}

	static GameHUDController BuildHud()
	{
		GameObject root = Prefab("GameHUD");
		GameHUDController hud = root.AddComponent<GameHUDController>();
		// A null receiver with receiverType StaticGameScript, as the Next, Resume and Quit buttons
		// also use.
		hud.pauseButton = Button("PauseButton", root, "Pause", null, new Vector3(6.5f, 4, 0)).gameObject;
		hud.pauseButton.GetComponent<ButtonMessage>().receiverType = ButtonMessage.ReceiverType.StaticGameScript;
		hud.pointsMeter = PointMeter(root, null);
		// The HUD meter gets speed 1000; the victory meter keeps its default.
		hud.pointsMeter.speed = 1000;
		hud.addPointsText = Text("AddPointsText", root);
		hud.addPointsTextShadow = Text("AddPointsTextShadow", root);
		return hud;
	}

	static LetterboxScript BuildLetterbox()
	{
		GameObject root = Prefab("Letterbox");
		LetterboxScript box = root.AddComponent<LetterboxScript>();
		box.sign = Node("Sign", root);
		box.sign.AddComponent<AudioSource>();
		box.sign.AddComponent<AudioAction>();
		box.upper = Visual("Upper", root);
		box.lower = Visual("Lower", root);
		// The letterbox texts are GUIText, not TextMesh.
		box.levelTitle = GuiText("LevelTitle", root);
		box.numShotsText = GuiText("NumShots", root);
		box.numShotsTitle = GuiText("NumShotsTitle", root);
		box.goldText = GuiText("GoldText", root);
		return box;
	}

	public static UIShopItem ShopItem(GameObject parent)
	{
		// Used both by the shop scene and inside the victory screen's shop dialog.
		GameObject go = Node("ShopItem", parent);
		UIShopItem item = go.AddComponent<UIShopItem>();
		item.cube = Visual("Cube", go);
		item.title = Text("Title", go);
		item.price = Text("Price", go);
		item.activeOverlay = Visual("ActiveOverlay", go);
		item.coin = Visual("Coin", go);
		item.egg = Character(go);
		item.egg.useUICamera = true;
		item.levelDots = new List<GameObject>();
		// Five level dots, matching the five level costs of each upgrade.
		for (int i = 0; i < 5; i++)
		{
			item.levelDots.Add(Visual("LevelDot" + i, go));
		}
		go.AddComponent<BoxCollider>();
		// A tap sends "Tapped" to the item object, where UIShopItem sits.
		ButtonMessage tap = go.AddComponent<ButtonMessage>();
		tap.messageWhenTapped = "Tapped";
		tap.overrideReceiver = go;
		return item;
	}

	static GameObject BuildVictory()
	{
		GameObject root = Prefab("VictorySequence");
		// The same z -5 as the dialogs.
		root.transform.position = new Vector3(0, 0, -5);
		GameObject screen = Node("VictoryScreen", root);
		screen.AddComponent<AudioSource>();
		VictoryController victory = screen.AddComponent<VictoryController>();
		// The timer sits on the root, while its three events, at 0.21, 0.61 and 1.21 seconds,
		// target the VictoryScreen child.
		EventTimer timer = root.AddComponent<EventTimer>();
		timer.loopTime = 0;
		timer.events = new List<EventTimer.TimedEvent>();
		foreach (float time in new[] { 0.21f, 0.61f, 1.21f })
		{
			timer.events.Add(new EventTimer.TimedEvent { receiver = screen, time = time, type = ActionType.Default });
		}

		TextMesh score = Text("Score", screen);
		score.gameObject.AddComponent<AudioSource>();
		// The score counts up through a NumberRoller, whose Current value Program prints.
		victory.scoreText = score.gameObject.AddComponent<NumberRoller>();
		victory.coinText = Text("Coins", screen);
		// The meter reports back to the victory screen when it is done.
		victory.pointsMeter = PointMeter(screen, screen);

		GameObject featherRoot = Node("Feathers", screen);
		UIVictoryFeather feathers = featherRoot.AddComponent<UIVictoryFeather>();
		feathers.countText = Text("Count", featherRoot);
		feathers.totalText = Text("Total", featherRoot);
		feathers.feather = Visual("Feather", featherRoot);
		feathers.bonusRoot = Node("Bonus", featherRoot);
		feathers.bonusText = Text("BonusText", feathers.bonusRoot);
		victory.feathers = feathers;

		GameObject buttons = Node("Buttons", screen);
		// The Buttons node becomes buttonsRoot, whose active flag Program waits for; it also
		// carries a bare ButtonMessage of its own.
		buttons.AddComponent<ButtonMessage>();
		// Next goes by StaticGameScript, while Retry passes a null receiver.
		Button("Next", buttons, "GotoNextLevel", null, new Vector3(5, -3.5f, 0)).receiverType = ButtonMessage.ReceiverType.StaticGameScript;
		Button("Retry", buttons, "LoadCurrentLevel", null, new Vector3(3, -3.5f, 0));
		victory.twitterButton = Button("Twitter", buttons, "PostToTwitterPressed", screen, new Vector3(-5, -3.5f, 0)).gameObject;
		victory.gcButton = Button("GameCenter", buttons, "ShowGameCenterLeaderboardForCurrentLevel", null, new Vector3(-1, -3.5f, 0)).gameObject;
		victory.ofButton = Button("OpenFeint", buttons, "GameCenterPressed", screen, new Vector3(1, -3.5f, 0)).gameObject;
		Button("Facebook", buttons, "PostToFacebookPressed", screen, new Vector3(-3, -3.5f, 0));
		victory.buttonsRoot = buttons.transform;
		victory.newHighScore = Visual("NewHighScore", screen);
		victory.stars = new List<GameObject> { Visual("Star1", screen), Visual("Star2", screen), Visual("Star3", screen) };
		victory.featherSound = Clip("Feather");
		victory.allFeathersBonus = Clip("AllFeathers");
		victory.shopDialog = Node("ShopDialog", screen, new Vector3(0, 1.5f, 0));
		victory.shopItem = ShopItem(victory.shopDialog);
		// The attractor button sits at local z -1, one unit in front of the shop item at the
		// dialog's origin.
		Button("ShopAttractor", victory.shopDialog, "LoadShopForFeatuerdItem", screen, new Vector3(0, 0, -1));
		return root;
	}

	// ---- a level scene ----

	/// <summary>
	/// Camera, start point, hole with its attractor, ground, two feathers named by the level data's ids,
	/// an out-of-bounds trigger and the level root with LevelSetup and SinglePlayerLogic.
	/// </summary>
	public static void BuildLevel(string assetName)
	{
		// featherIds is read at indices 0 and 1 below, so the level info needs at least two ids.
		DataScript.LevelInfo info = DataScript.GetLevelInfo(assetName);

		// Tagged MainCamera, this is the camera ScreenPoint(world) reaches through Camera.main.
		GameObject cameraObject = Node("Main Camera", null, new Vector3(-10, 8, 0));
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera>();
		CameraScript cameraScript = cameraObject.AddComponent<CameraScript>();
		cameraScript.distance = 15;
		cameraScript.tilt = 35;
		cameraScript.fov = 60;
		cameraScript.minDistance = 5;
		cameraScript.shrinkDistance = 8;
		cameraScript.shrinkFov = 50;
		cameraScript.shrinkTilt = 35;

		GameObject uiCamera = Node("UI Camera", null, new Vector3(0, 0, -10));
		uiCamera.tag = "UICamera";
		// A second UI camera for the level; its orthographicSize stays at the default, unlike the
		// 16 Menus sets.
		uiCamera.AddComponent<Camera>().orthographic = true;

		// At y 0.5 a ball of radius 0.5 rests on the ground's top face at y 0 (centre -0.5, height
		// 1).
		Node("Start", null, new Vector3(0, 0.5f, 0)).tag = "Respawn";
		Node("FlybyPoint", null, new Vector3(10, 5, -5)).AddComponent<FlybyPointScript>().number = 1;

		// At 60 by 30 and centred at x 10, the ground spans x -20..40 and z -15..15, under the
		// start (x 0), the feathers (x 6 and 12) and the hole (x 20).
		GameObject ground = Node("Ground", null, new Vector3(10, -0.5f, 0));
		ground.tag = "Ground";
		ground.layer = 10;
		ground.AddComponent<BoxCollider>().size = new Vector3(60, 1, 30);

		GameObject wall = Node("Wall", null, new Vector3(10, 1, 8));
		wall.tag = "Wall";
		// The wall runs along x at z 8, 3 high and 1 thick, so its face toward the start is at z
		// 7.5.
		wall.AddComponent<BoxCollider>().size = new Vector3(60, 3, 1);

		GameObject hole = Node("Hole", null, new Vector3(20, 0, 0));
		hole.tag = "Hole";
		hole.AddComponent<AudioSource>();
		// The hole's trigger has radius 1; the attractor below is a child trigger of radius 0.5 at
		// the same centre.
		Trigger<SphereCollider>(hole, 1f);
		FakeHole fakeHole = hole.AddComponent<FakeHole>();
		GameObject rabbit = Node("Rabbit", hole);
		fakeHole.rabbitAnimation = rabbit.AddComponent<Animation>();
		fakeHole.rabbitRoot = rabbit.transform;
		GameObject attractorObject = Node("Attractor", hole);
		Trigger<SphereCollider>(attractorObject, 0.5f);
		BallAttractor attractor = attractorObject.AddComponent<BallAttractor>();
		attractor.tractorBeamEffectPrefab = Effect("TractorBeam");
		// Five beam sizes, as many as an upgrade's level costs.
		attractor.tractorBeamLevelSizes = new List<int> { 6, 8, 10, 12, 14 };
		fakeHole.attractor = attractor;

		for (int i = 0; i < 2; i++)
		{
			// Feathers sit at x 6 and 12, each named feather__ plus one of the level's feather
			// ids.
			GameObject feather = Node("feather__" + info.featherIds[i], null, new Vector3(6 + 6 * i, 0.5f, 0));
			Trigger<SphereCollider>(feather, 0.5f);
			StarPickupScript pickup = feather.AddComponent<StarPickupScript>();
			pickup.feather = Visual("Feather", feather).transform;
			pickup.visual = pickup.feather.GetComponent<MeshRenderer>();
			pickup.shadow = Visual("Shadow", feather).transform;
			pickup.featherCollected = new Material { name = "FeatherCollected" };
			pickup.glimmerEffectPrefab = Effect("Glimmer");
			pickup.bubbleEffectPrefab = Effect("Bubbles");
		}

		GameObject outOfBounds = Node("OutOfBounds", null, new Vector3(10, -5, 0));
		// The radius is ignored for a box; the 100 by 1 by 100 slab is centred 5 units below the
		// ground's top.
		Trigger<BoxCollider>(outOfBounds, 0).size = new Vector3(100, 1, 100);
		outOfBounds.AddComponent<KillTriggerScript>();

		GameObject level = Node("Level", null);
		// LevelSetup sits on the Level root and SinglePlayerLogic on its Logic child.
		level.AddComponent<LevelSetup>().PointsForGold = 1000;
		GameObject logic = Node("Logic", level);
		logic.AddComponent<AudioSource>();
		SinglePlayerLogic game = logic.AddComponent<SinglePlayerLogic>();
		game.DirectorPreFab = DirectorPrefab;
		// These prefabs are rebuilt on every level build, unlike the cached Director and ball
		// model.
		game.ballPrefab = BuildBall();
		game.ballControlPrefab = BuildBallControl();
		game.letterBoxPrefab = BuildLetterbox();
		game.pauseMenuPrefab = Prefab("PauseMenu");
		// The pause menu sits at z -5 like the dialogs, and its buttons go by StaticGameScript.
		game.pauseMenuPrefab.transform.position = new Vector3(0, 0, -5);
		Button("Resume", game.pauseMenuPrefab, "ExitPauseState", null, new Vector3(-1.5f, 0, 0)).receiverType = ButtonMessage.ReceiverType.StaticGameScript;
		Button("Quit", game.pauseMenuPrefab, "QuitToMenu", null, new Vector3(1.5f, 0, 0)).receiverType = ButtonMessage.ReceiverType.StaticGameScript;
		game.specialShotsMenuPrefab = Prefab("SpecialShotsMenu");
		game.victorySequencePrefab = BuildVictory();
		game.developerOverlayPrefab = Prefab("DeveloperOverlay");
		game.gameHUDPrefab = BuildHud();
		game.featherPickup = Clip("FeatherPickup");
		game.outOfBoundsEffectPrefab = Effect("OutOfBoundsEffect");
		GameObject soundBank = Prefab("TierSoundBank");
		soundBank.AddComponent<AudioSource>();
		TierSoundBank bank = soundBank.AddComponent<TierSoundBank>();
		bank.levelMusic = Clip("LevelMusic");
		bank.levelCompleted = Clip("LevelCompleted");
		game.tierSoundBankPrefabs = new List<TierSoundBank>();
		// The same sound bank is added once per tier, so the list has one entry for every tier
		// index.
		for (int i = 0; i < DataScript.Tiers.Count; i++)
		{
			game.tierSoundBankPrefabs.Add(bank);
		}
	}
}
