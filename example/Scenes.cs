/*
 * Builds the two scenes in code: Register makes index 0 the loader and index 1 the game.
 * Engine.Load runs a builder with Engine.building set, so SetActive only records flags, and
 * objects built inactive get no Awake or OnEnable until something opens them. Game first builds
 * prefabs and hands them to Engine.Asset, then the canvas and its menus, then the managers whose
 * fields point at those objects, and last the boat and obstacles. Positions are offsets up the y
 * axis, added to the parent's position.
 */
using UnityEngine;
using UnityEngine.UI;

// The two scenes as the editor holds them, built in code: objects, components and inspector values.
// Missing art and sound are blank placeholders (empty Font and AudioClip objects).
public static class Scenes {
	static Font english, farsi;

	public static void Register () {
		// Clearing first keeps the list at these two builders when Register runs more than once.
		Engine.scenes.Clear ();
		Engine.scenes.Add (Loader);
		Engine.scenes.Add (Game);
	}

	/// <summary>
	/// ui gives the object a RectTransform, which the show command casts to for buttons; the object
	/// lands y above its parent's position, or above 0 without a parent.
	/// </summary>
	static GameObject Add (string name, GameObject parent = null, bool active = true, bool ui = false, float y = 0) {
		var g = ui ? new GameObject (name, typeof(RectTransform)) : new GameObject (name);
		Vector3 at = Vector3.up * y;
		if (parent != null) {
			// Setting parent keeps the world position, still 0 here, so the position set next
			// decides where the child ends up.
			g.transform.parent = parent.transform;
			at = at + parent.transform.position;
		}
		g.transform.position = at;
		// SetActive runs after placing; during a scene build it only records the flag.
		g.SetActive (active);
		return g;
	}

	static Text Label (string name, GameObject parent, string text = "") {
		Text t = Add (name, parent, true, true).AddComponent<Text> ();
		t.text = text;
		t.font = english;
		t.alignment = TextAnchor.MiddleLeft;
		return t;
	}

	static LocalizableField Stat (string name, GameObject parent, string en, string fa) {
		// The Farsi text is shaped once here by Fa.faConvert, while the label starts out in
		// English.
		return new LocalizableField { statText = Label (name, parent, en), statEn = en, statFa = Fa.faConvert (fa) };
	}

	static DynamicField Dynamic (string en, string fa) {
		return new DynamicField { statEn = en, statFa = Fa.faConvert (fa) };
	}

	static void Loader () {
		Add ("Loader").AddComponent<LoadGame> ().slider = Add ("LoadingBar", null, true, true).AddComponent<Slider> ();
	}

	static GameObject Circle (string name, float radius, GameObject parent = null, float y = 0) {
		GameObject g = Add (name, parent, true, false, y);
		// Engine's trigger check passes this radius to Overlaps.
		g.AddComponent<Collider2D> ().radius = radius;
		return g;
	}

	static GameObject Boat (GameObject pieces) {
		GameObject boat = Circle ("Boat", 0.5f);
		// TimeBonus and Whirpool react only to objects tagged Player.
		boat.tag = "Player";
		Boat b = boat.AddComponent<Boat> ();
		// Boat.Update moves it speed × deltaTime up each frame: 2 × 0.02 = 0.04 per frame, or 2
		// units per second at time scale 1.
		b.speed = 2;
		b.explosionPrefab = pieces;
		return boat;
	}

	static void Game () {
		// Both fonts must exist before the first Label, which copies english into each Text; on
		// the first game load the fields are still null until here.
		english = new Font { name = "English" };
		farsi = new Font { name = "Farsi" };
		GameObject manager = Add ("GameManager");
		manager.AddComponent<GameManager> ();
		manager.AddComponent<ParseData> ().LEADERBOARD_NAME = "YOUR_LEADERBOARD_ID";
		manager.AddComponent<AudioSource> ();

		// Prefabs, outside the scene until instantiated.
		GameObject pieces = Add ("BoatPieces");
		ModelExplosion explosion = pieces.AddComponent<ModelExplosion> ();
		explosion.factor = 5;
		explosion.vertFactor = 2;
		// Bow and Stern sit 0.6 above and below the pieces' origin; Arm, at -0.4 under Ragdoll at
		// -0.2, ends at -0.6.
		Add ("Bow", pieces, true, false, 0.6f).AddComponent<Rigidbody> ();
		Add ("Stern", pieces, true, false, -0.6f).AddComponent<Rigidbody> ();
		GameObject ragdoll = Add ("Ragdoll", pieces, true, false, -0.2f);
		ragdoll.AddComponent<Rigidbody> ();
		Add ("Arm", ragdoll, true, false, -0.4f).AddComponent<Rigidbody> ();
		Add ("Hat", ragdoll, true, false, 0.2f);
		// Instantiate remaps fields that point into the copied hierarchy, so each explosion copy
		// gets its own Ragdoll here.
		explosion.ragDoll = ragdoll.transform;
		GameObject blast = Add ("Explosion");
		blast.AddComponent<Destroyer> ().sec = 1;
		GameObject mine = Circle ("Mine", 0.5f);
		// Asset takes the blast out of Engine.objects, so it is not in the scene, is not found by
		// name and is not enabled by the load.
		mine.AddComponent<Bomb> ().expPrefab = Engine.Asset (blast);
		GameObject whirlpool = Circle ("Whirlpool", 1);
		whirlpool.AddComponent<Whirpool> ();
		GameObject bonus = Circle ("TimeBonus", 0.5f);
		bonus.AddComponent<TimeBonus> ().seconds = 5;
		// The boat built here becomes the prefab handed to ScoreManager as playerPrefab; it shares
		// the pieces prefab with the scene boat built at the end.
		GameObject boatPrefab = Engine.Asset (Boat (Engine.Asset (pieces)));
		Engine.Asset (mine);
		Engine.Asset (whirlpool);
		Engine.Asset (bonus);

		GameObject canvas = Add ("Canvas", null, true, true);
		GameObject main = Add ("MainMenu", canvas, true, true);
		MainMenu mainMenu = main.AddComponent<MainMenu> ();
		mainMenu.lifeText = Label ("Hearts", main);
		mainMenu.coinsText = Label ("Coins", main);
		Text greeting = Label ("Greeting", main);
		// Menus built inactive wake only when opened, since a load enables just active objects and
		// their children.
		GameObject nameMenu = Add ("NameMenu", canvas, false, true);
		Text nameEdit = Label ("NameEdit", nameMenu);

		GameObject high = Add ("HighScoreMenu", canvas, false, true);
		high.AddComponent<HighScoreMenu> ();
		Text tableTitle = Label ("TableTitle", high);
		Text tableNames = Label ("TableNames", high);
		Text tableScores = Label ("TableScores", high);
		// QueryRotator is inactive inside an inactive menu, so opening HighScoreMenu alone does
		// not wake it.
		GameObject rotator = Add ("QueryRotator", high, false, true);

		GameObject hud = Add ("HUD", canvas, false, true);
		Text score = Label ("Score", hud);
		Slider timeBar = Add ("TimeBar", hud, true, true).AddComponent<Slider> ();
		GameObject settings = Add ("Settings", canvas, false, true);
		Toggle farsiToggle = Add ("FarsiToggle", settings, true, true).AddComponent<Toggle> ();
		Toggle englishToggle = Add ("EnglishToggle", settings, true, true).AddComponent<Toggle> ();
		Slider music = Add ("MusicSlider", settings, true, true).AddComponent<Slider> ();

		GameObject end = Add ("EndMenu", canvas, false, true);
		Text endDialog = Label ("EndDialog", end);
		Text endScore = Label ("EndScore", end);
		ScoreCount count = endScore.gameObject.AddComponent<ScoreCount> ();
		endScore.gameObject.AddComponent<AudioSource> ();
		count.count = new AudioClip ();
		count.ching = new AudioClip ();
		// Coin is a child of EndMenu, so it shows only while the end menu is open.
		count.coin = Add ("Coin", end, true, true);

		GameObject life = Add ("LifeMenu", canvas, false, true);
		LifeButton lifeButton = life.AddComponent<LifeButton> ();
		lifeButton.lifeText = Label ("LifeHearts", life);
		lifeButton.heartsNeededText = Label ("HeartsNeeded", life);
		lifeButton.LifeImage = Add ("LifeBar", life, true, true).AddComponent<Image> ();
		lifeButton.time = 0.01f;
		// The same LifeMenu object is also handed to BuyHearts and MenuManager below, so all three
		// hold it.
		lifeButton.LifeMenu = life;

		GameObject shop = Add ("Shop", canvas, false, true);
		BuyHearts buy = shop.AddComponent<BuyHearts> ();
		shop.AddComponent<AudioSource> ();
		buy.lifeText = Label ("ShopHearts", shop);
		buy.coinsText = Label ("ShopCoins", shop);
		buy.adsButton = Add ("AdsButton", shop, true, true).AddComponent<Button> ();
		buy.LifeMenu = life;
		buy.ching = new AudioClip ();
		buy.accept = Add ("Accept", shop, true, true);
		buy.ingameAccept = Add ("InGameAccept", shop, true, true);

		RectTransform notice = (RectTransform)Add ("Notice", canvas, true, true).transform;
		notice.gameObject.AddComponent<Button> ();
		// show prints it as "Notice: button at 100.0" while it is active; AdManager gets the same
		// rect as notifyButton.
		notice.anchoredPosition = new Vector2 (100, 0);

		GameObject menus = Add ("MenuManager");
		MenuManager menu = menus.AddComponent<MenuManager> ();
		menu.nameMenu = nameMenu;
		menu.highScoreMenu = high;
		menu.mainMenu = main;
		menu.PauseMenu = Add ("PauseMenu", canvas, false, true);
		menu.hudMenu = hud;
		menu.settingsMenu = settings;
		menu.endMenu = end;
		menu.creditsMenu = Add ("Credits", canvas, false, true);
		menu.lifeMenu = life;
		menu.buyHearts = shop;
		menu.exitMenu = Add ("ExitMenu", canvas, false, true);
		menu.gameCamera = Add ("GameCamera", null, false);
		menu.menuCamera = Add ("MenuCamera");
		menu.clouds = Add ("Clouds");
		menu.menu3d = Add ("Menu3D");
		menu.notifyButton = notice;
		menu.nameText = greeting;
		menu.nameTextEdit = nameEdit;

		Localizer localizer = menus.AddComponent<Localizer> ();
		// Each label is parented to its menu, so the Shop and Settings labels show only once those
		// menus open.
		localizer.stats = new[] {
			Stat ("PlayLabel", main, "Play", "بازی"),
			Stat ("ShopTitle", shop, "Shop", "فروشگاه"),
			Stat ("SettingsTitle", settings, "Settings", "تنظیمات")
		};
		localizer.dynamics = new[] { endDialog, tableTitle };
		localizer.engFont = english;
		localizer.farsiFont = farsi;
		localizer.fontSizeDif = 2;
		localizer.yDiff = 5;
		localizer.sampleFarsi = "سلام";
		localizer.farsiToggle = farsiToggle;
		localizer.engToggle = englishToggle;
		localizer.dieString = new[] { Dynamic ("A mine got you!", "مین"), Dynamic ("Time is up!", "وقت تمام شد"), Dynamic ("You drowned!", "غرق شدی") };
		localizer.highScoreMode = new[] { Dynamic ("Today", "امروز"), Dynamic ("This week", "این هفته"), Dynamic ("All time", "همه") };

		AdManager ads = menus.AddComponent<AdManager> ();
		ads.intervarl = 5;
		// Rises from 0 to 1 at half the curve and falls back to 0 at its end.
		ads.notifyCurve = new AnimationCurve (new Keyframe (0, 0), new Keyframe (0.5f, 1), new Keyframe (1, 0));
		ads.notifyTime = 1;
		ads.factor = 20;
		ads.notifyButton = notice;
		menus.AddComponent<AudioSource> ();

		GameObject scores = Add ("ScoreManager");
		ScoreManager scoreManager = scores.AddComponent<ScoreManager> ();
		scores.AddComponent<ScoreQuery> ();
		scoreManager.playerPrefab = boatPrefab;
		scoreManager.timeSlider = timeBar;
		scoreManager.musicVolumeSlider = music;
		scoreManager.maxTime = 10;
		scoreManager.gameStop = true;
		scoreManager.tutorial = Add ("Tutorial", canvas, false, true);
		scoreManager.scoreTableTitle = tableTitle;
		scoreManager.scoreTableNameText = tableNames;
		scoreManager.scoreTableScoreText = tableScores;
		scoreManager.scoreText = score;
		scoreManager.endScoreText = endScore;
		scoreManager.endDialogText = endDialog;
		scoreManager.queryRotator = rotator;
		music.onValueChanged.AddListener (scoreManager.SetMusicVolume);

		Add ("Remote").AddComponent<ManagerRemote> ().managerName = "GameManager";

		// The river: the boat at 0, a time bonus at 5, mines at 12 and 18 and a whirlpool at 25.
		GameObject boat = Boat (pieces);
		Add ("CameraBox").AddComponent<CameraBox> ().target = boat.transform;
		// The pack stands at 5 and its children add their y: 0 gives 5, 7 gives 12, 13 gives 18
		// and 20 gives 25.
		GameObject pack = Add ("ObstaclePack", null, true, false, 5);
		ObstaclePack obstacles = pack.AddComponent<ObstaclePack> ();
		obstacles.mine = mine;
		obstacles.whirpool = whirlpool;
		obstacles.time = bonus;
		Add ("t", pack);
		Add ("m", pack, true, false, 7);
		Add ("m", pack, true, false, 13);
		Add ("w", pack, true, false, 20);
	}
}
