// The Level1 scene as the editor laid it out: camera, level manager, ball, goal and net, the
// goal-spot wall, the tutorial, the in-game HUD (top bar, shots, super shot, debug scoring, fireball
// offer), the continue offer, the results window with its roulette, and the loading screen, with the
// inspector values the scripts imply and the buttons wired as the scene wires them. The kept
// singletons (DataSaver, MacroAdsManager, FacebookManager, FlurryUse, DataBaseManager) and the kept
// LevelData come from Home.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the Level1 scene in one pass. Build creates every object through Kit, then hands
/// references across components so that LevelManager, Shoot, the offers, AfterGameScript and
/// RouletteScript all point at the same instances. The order of creation follows those references.
/// The camera, manager, purchaser, shoot, keeper, stands, wall, top bar icons, super shot button
/// and fireball button exist before the tutorial, results window and roulette that store them.
/// Objects made inactive (the tutorial, continue window, results, panels and final buttons) stay
/// hidden until game scripts switch them on. FinalButton builds the four result buttons the same
/// way.
/// </summary>
public static class LevelScene
{
	/// <summary>
	/// Each call creates a fresh set of root objects: the camera, LevelManager, DebugLevel,
	/// LoadingScreen, PlayerSkin, Ball, Goal, the two stands, Wall, GoalSpotWall, Canvas and three
	/// prefab holders. Nothing looks for an earlier build, so a second call leaves two of each.
	/// </summary>
	public static void Build()
	{
		// ---- camera and sound ----
		var camera = Kit.MainCamera().GetComponent<Camera>();

		// ---- level manager (with the level's Purchaser) and the debug level ----
		var managerObject = Kit.Obj("LevelManager");
		var manager = managerObject.AddComponent<LevelManager>();
		// The Purchaser shares the manager's object and is handed later to the fireball offer and
		// the mini shop's buy button.
		var purchaser = managerObject.AddComponent<Purchaser>();
		managerObject.AddComponent<AudioSource>();

		// Used when the scene is played on its own (or _isDebug is ticked); its LevelData is only a
		// holder here, switched off so it does not keep itself across loads.
		var debugObject = Kit.Obj("DebugLevel");
		var debugData = debugObject.AddComponent<LevelData>();
		debugData.enabled = false;
		debugData.LevelInt = 1;
		var debug = debugObject.AddComponent<DebugLevel>();
		// A points-scored free kick limited to 5 shots with a cost of 1, paying 50, 100 or 200 at
		// star thresholds of 100, 200 and 300.
		debug.debugLevelData = new LevelSystem.Level
		{
			selectedGameMode = LevelSystem.GameMode.freeKick,
			gameLimit = LevelSystem.GameLimit.shots,
			scoreType = LevelSystem.ScoreType.points,
			maxShots = 5, cost = 1,
			bronzeReward = 50, silverReward = 100, goldReward = 200,
			star1Req = 100, star2Req = 200, star3Req = 300,
		};
		manager.debugLevel = debug;

		var loaderObject = Kit.Obj("LoadingScreen");
		var loader = loaderObject.AddComponent<LevelLoader>();
		// The panel starts hidden under the loader and is also handed to the results window as its
		// loading screen, so both scripts switch the same object.
		loader.LoadingScreen = Kit.Obj("LoadingPanel", loaderObject, false);
		loader.LoadingBar = Kit.Add<Scrollbar>("LoadingBar", loader.LoadingScreen);
		manager.loader = loader;

		var skin = Kit.Obj("PlayerSkin").AddComponent<PlayerSkinMaterial>();
		// Kit.Named gives eight kit textures, eight ball textures and four Standard-shader
		// materials, named from "KitTexture 0" to "KitTexture 7", and so on.
		skin.Texturez = Kit.Named("KitTexture", 8, () => new Texture2D(1, 1));
		skin.BallTexturez = Kit.Named("BallTexture", 8, () => new Texture2D(1, 1));
		skin.Materialz = Kit.Named("PlayerMaterial", 4, () => new Material(Shader.Find("Standard")));

		// ---- pitch: ball, goal, net, keeper, stands, wall, goal-spot wall, circles ----
		var ball = Kit.Obj("Ball");
		ball.tag = "Ball";
		var shoot = ball.AddComponent<Shoot>();
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<SphereCollider>();
		ball.AddComponent<MeshRenderer>();

		var goal = Kit.Obj("Goal");
		// The goal sits at z 20 with a trigger collider, and the goal-spot wall at z 19 stands one
		// unit in front of it.
		goal.transform.position = new Vector3(0, 0, 20);
		goal.AddComponent<BoxCollider>().isTrigger = true;
		var detection = goal.AddComponent<GoalDetection>();
		// The four net walls start inactive and follow the sides order Top, Back, Left, Right, so
		// index i of netWalls and of the net parts names the same side.
		detection.netWalls = new GameObject[4];
		string[] sides = { "Top", "Back", "Left", "Right" };
		for (int i = 0; i < 4; i++)
		{
			detection.netWalls[i] = Kit.Obj("NetWall" + sides[i], goal, false);
			detection.netWalls[i].AddComponent<BoxCollider>();
		}

		var net = Kit.Obj("Net", goal);
		// The kinematic Rigidbody lets the net's trigger colliders report contacts while physics
		// does not move the net.
		net.AddComponent<Rigidbody>().isKinematic = true;
		for (int i = 0; i < 4; i++)
		{
			var part = Kit.Obj("Net" + sides[i], net);
			part.AddComponent<BoxCollider>().isTrigger = true;
			var frenador = part.AddComponent<RedFrenador>();
			// The cast gives part i the enum value i, so the part names and netPosition agree only
			// while NET_POS lists its members in the sides order.
			frenador.netPosition = (RedFrenador.NET_POS)i;
			var ghost = Kit.Obj("Ghost" + sides[i], part);
			ghost.AddComponent<BoxCollider>();
			// Each net part gets exactly one ghost collider, its own child.
			frenador.ghostColliders = new[] { ghost };
		}

		var keeper = Kit.Obj("GoalKeeper", goal);
		keeper.AddComponent<BoxCollider>();
		var stands = new[] { Kit.Obj("StandLeft"), Kit.Obj("StandRight") };
		var wall = Kit.Obj("Wall");
		// Four wall players, named from "WallPlayer 1" to "WallPlayer 4", start inactive under
		// Wall. The tutorial receives Wall as its wallParent.
		for (int i = 1; i <= 4; i++)
			Kit.Obj("WallPlayer " + i, wall, false).AddComponent<BoxCollider>();

		var spotObject = Kit.Obj("GoalSpotWall");
		spotObject.transform.position = new Vector3(0, 0, 19);
		var spot = spotObject.AddComponent<GoalSpotMode>();
		spot.Boxes = 8;
		spot.goalKeeper = keeper;
		spot.SteelMaterial = new Material(Shader.Find("Standard")) { name = "Steel" };
		// Kit.Prefab keeps the box template under an inactive holder, so copies made from it start
		// active while the template itself gets no messages.
		spot.prefab = Kit.Prefab("Box");
		spot.prefab.AddComponent<BoxScript>();
		spot.prefab.AddComponent<Rigidbody>();
		spot.prefab.AddComponent<MeshRenderer>();
		spot.prefab.AddComponent<BoxCollider>();

		Kit.Obj("CircleTargets", goal).AddComponent<circleScript>();

		// ---- HUD ----
		var canvas = Kit.Obj("Canvas");
		var topBar = Kit.Obj("TopBar", canvas);
		var bar = topBar.AddComponent<TopBarControl>();
		// The Animation returned here is kept, because the results window receives it as its
		// topBar.
		var topBarAnim = Kit.Anim(topBar, "TopBarIn", 0.5f, "TopBarOut", 0.5f);
		Kit.Picture("HeartIcon", topBar);
		bar.LivesText = Kit.Label("LivesText", topBar);
		bar.rechargeTimeText = Kit.Label("RechargeTime", topBar);
		var coinIcon = Kit.Picture("CoinIcon", topBar);
		bar.CoinsText = Kit.Label("CoinsText", topBar);
		var diamondIcon = Kit.Picture("DiamondIcon", topBar);
		bar.Diamonds = Kit.Label("DiamondsText", topBar);
		// The clip is only a named object with a length of 0.5; it is not added to the top bar's
		// Animation.
		bar.animClip = new AnimationClip { name = "HeartGain", length = 0.5f };

		var hud = Kit.Obj("HUD", canvas);
		manager.shotsText = Kit.Label("ShotsText", hud);
		manager.scoreText = Kit.Label("ScoreText", hud);
		manager.superShotsText = Kit.Label("SuperShotCount", hud);
		// The manager and Shoot receive the same effect object and the same super shot count text.
		manager.superShotEffect = Kit.Obj("SuperShotEffect", hud, false);
		manager.superShotEffect.AddComponent<ParticleSystem>();
		shoot.superShotEffect = manager.superShotEffect;
		shoot.superShotsText = manager.superShotsText;
		// A click first enables the super shot on the ball, then the manager's effects.
		var superShotButton = Kit.Button("SuperShotButton", hud, () =>
		{
			shoot.EnableSuperShoot();
			manager.EnableSuperShootEffects();
		});

		var debugPanel = Kit.Obj("DebugPanel", canvas);
		var debugScript = debugPanel.AddComponent<DebugScript>();
		debugScript.scoreText = Kit.Label("DebugScore", debugPanel);
		Kit.Button("AddPoints", debugPanel, debugScript.AddPoints);
		Kit.Button("RemovePoints", debugPanel, debugScript.RemovePoints);
		Kit.Button("Goal", debugPanel, debugScript.Goal);

		var offerObject = Kit.Obj("FireballOffer", canvas);
		var offer = offerObject.AddComponent<FreeFireBalls>();
		// The offer is marked as shown in game and given a MaxTimes of 3, along with the manager,
		// ball and purchaser it works with.
		offer.ingame = true;
		offer.MaxTimes = 3;
		offer.lvlManager = manager;
		offer.shootin = shoot;
		offer.purchaser = purchaser;
		var fireballVideo = Kit.Button("FireballVideo", offerObject, offer.Video4Fireball);
		offer.offerPrice = Kit.Label("OfferPrice", offerObject);

		// ---- tutorial: one phase per first level, played by the finger animation ----
		var tutorialObject = Kit.Obj("Tutorial", canvas, false);
		var tutorial = tutorialObject.AddComponent<TutorialScript>();
		// The clip names match the phases' fingerAnimName values below, one clip per phase.
		Kit.Anim(tutorialObject, "TutSwipe", 2f, "TutKeeper", 2f, "TutSuperShot", 2f);
		tutorial.finger = Kit.Picture("Finger", tutorialObject);
		// Two finger sprites, named "Finger 0" and "Finger 1".
		tutorial.fingerPhases = Kit.Blanks("Finger", 2);
		tutorial.goalKeeper = keeper;
		tutorial.gradas = stands;
		// The fireball offer is the only object in the tutorial's button list.
		tutorial.buttons = new[] { offerObject };
		tutorial.superShoot = superShotButton.gameObject;
		tutorial.wallParent = wall;
		// Each phase adds to the one before it. The first has the stands and a swipe from the
		// centre. The second adds the keeper and shoots from x -3. The third adds the super shot
		// and the buttons and shoots from x 3.
		tutorial.phases = new[]
		{
			new TutorialScript.Phase { hasGradas = true, fingerAnimName = "TutSwipe", shootingPos = new Vector3(0, 0, 0) },
			new TutorialScript.Phase { hasGradas = true, hasGoalKeeper = true, fingerAnimName = "TutKeeper", shootingPos = new Vector3(-3, 0, 0) },
			new TutorialScript.Phase { hasGradas = true, hasGoalKeeper = true, hasSuperShoot = true, hasButtons = true, fingerAnimName = "TutSuperShot", shootingPos = new Vector3(3, 0, 0) },
		};
		manager.tutorial = tutorial;

		// ---- continue offer ----
		var continueObject = Kit.Obj("ContinueWindow", canvas, false);
		var continueTimer = continueObject.AddComponent<ContinueTimer>();
		Kit.Anim(continueObject, "MiniShopIn", 0.5f);
		Kit.Localized(Kit.Label("Title", continueObject), "Title.Continue");
		continueTimer.Filler = Kit.Bar("Filler", continueObject);
		continueTimer.rewIcon = Kit.Picture("RewIcon", continueObject);
		continueTimer.rewText = Kit.Label("RewText", continueObject);
		continueTimer.CostText = Kit.Label("CostText", continueObject);
		continueTimer.shoeSprite = Kit.Blank("Shoe");
		// Yes goes to the continue timer and No goes to the manager. The Image of each button is
		// kept so the timer can change them.
		var yes = Kit.Button("YesButton", continueObject, continueTimer.OhTheyClickedYes);
		Kit.Localized(Kit.Label("Label", yes.gameObject), "Button.Yes");
		continueTimer.YesButt = yes.GetComponent<Image>();
		var no = Kit.Button("NoButton", continueObject, manager.DeclineContinue);
		Kit.Localized(Kit.Label("Label", no.gameObject), "Button.No");
		continueTimer.NoButt = no.GetComponent<Image>();
		// The mini shop that "MiniShopIn" slides in when the diamonds are short.
		continueTimer.NoMoreDiamonds = Kit.Obj("NoMoreDiamonds", continueObject);
		// The buy button asks the level's Purchaser for a fixed consumable id.
		Kit.Localized(Kit.Label("Label", Kit.Button("MiniShopBuy", continueTimer.NoMoreDiamonds, () => purchaser.BuyConsumable("diamonds_1000")).gameObject), "Button.Buy");
		manager.continueTimer = continueTimer;

		// ---- results window (switched on by the LevelManager when the level ends) ----
		var results = Kit.Obj("Results", canvas, false);
		var after = results.AddComponent<AfterGameScript>();
		Kit.Anim(results, "AfterGameIn", 0.5f, "AfterGameOut", 0.5f);
		results.AddComponent<AudioSource>();
		after.lvlManager = manager;
		after.animationTime = 2f;
		after.gameCamera = camera;
		after.topBar = topBarAnim;
		after.topBarCoin = coinIcon;
		after.loadingScreen = loader.LoadingScreen;
		after.fondo = Kit.Picture("Background", results);
		after.banda = Kit.Picture("Band", results);
		after.copa = Kit.Picture("Cup", results);
		after.corona = Kit.Picture("Crown", results);
		// The grey sprites are separate from the pictures above and stand for the background,
		// band, cup and crown in their grey state.
		after.fondoGris = Kit.Blank("BackgroundGrey");
		after.bandaGris = Kit.Blank("BandGrey");
		after.copaGris = Kit.Blank("CupGrey");
		after.coronaGris = Kit.Blank("CrownGrey");
		after.levelCompletedText = Kit.Label("LevelCompleted", results, "Level Completed");
		after.levelIntText = Kit.Label("LevelNumber", results);
		after.starOn = Kit.Blank("StarOn");
		after.chestOn = Kit.Blank("ChestOn");
		after.coinSprite = Kit.Blank("Coin");
		after.heartSprite = Kit.Blank("Heart");
		// The star bar starts empty, with a fill amount of 0.
		after.barFiller = Kit.Bar("StarBar", results, 0f);
		var starsParent = Kit.Obj("Stars", results);
		var chestsParent = Kit.Obj("Chests", results);
		after.star = new Image[3];
		after.chest = new Image[3];
		// Three stars and three chests, each with its own one-clip Animation.
		for (int i = 0; i < 3; i++)
		{
			after.star[i] = Kit.Picture("Star" + (i + 1), starsParent);
			Kit.Anim(after.star[i].gameObject, "StarOn", 0.3f);
			after.chest[i] = Kit.Picture("Chest" + (i + 1), chestsParent);
			Kit.Anim(after.chest[i].gameObject, "ChestOpen", 0.3f);
		}
		var coinsPanel = Kit.Obj("CoinsPanel", results);
		after.finalCoin = Kit.Picture("FinalCoin", coinsPanel);
		after.totalCoinsAmountText = Kit.Label("TotalCoins", coinsPanel);
		after.finalHeart = Kit.Picture("FinalHeart", coinsPanel);
		after.livesCostText = Kit.Label("LivesCost", coinsPanel);
		var sounds = Kit.Obj("ResultSounds", results);
		after.sources = new[] { sounds.AddComponent<AudioSource>(), sounds.AddComponent<AudioSource>() };
		after.coinSound = new AudioClip("CoinSound", 0.3f);
		after.heartSound = new AudioClip("HeartSound", 0.3f);

		// Final buttons: 0 and 1 when lost, 1 and 2 (and 3) with one or two stars, 2 and 3 with
		// three; the collect slot 3 is taken over by x2 once it has doubled.
		var buttons = Kit.Obj("ResultButtons", results);
		// The index order is fixed: 0 Home, 1 Replay, 2 X2, 3 Collect. The Replay heart below and
		// the roulette's MyButtons pick buttons by these indices. Home and Collect both call
		// LoadNextScene(true).
		after.finalButtons = new[]
		{
			FinalButton("HomeButton", buttons, "Button.Home", () => after.LoadNextScene(true)),
			FinalButton("ReplayButton", buttons, "Button.Replay", () => after.LoadNextScene(false)),
			FinalButton("X2Button", buttons, null, after.DoCollectx2),
			FinalButton("CollectButton", buttons, "Button.Collect", () => after.LoadNextScene(true)),
		};
		after.buttonHeart = Kit.Picture("Heart", after.finalButtons[1]);
		// These images of the HUD buttons are handed to the results window as its toLockButtons.
		after.toLockButtons = new[] { superShotButton.GetComponent<Image>(), fireballVideo.GetComponent<Image>() };

		var coin = Kit.Prefab("FlyingCoin");
		coin.AddComponent<Image>();
		// The results window keeps the CoinToTarget component of the coin template, not the
		// GameObject.
		after.thePrefab = coin.AddComponent<CoinToTarget>();

		// ---- roulette (three stars) ----
		var rouletteObject = Kit.Obj("Roulette", results);
		var roulette = rouletteObject.AddComponent<RouletteScript>();
		Kit.Anim(rouletteObject, "RouletteIn", 0.5f, "FadeOutCanvasGroup", 0.5f);
		after.ruleta = roulette;
		roulette.MainScript = manager;
		roulette.Girador = Kit.Picture("Girador", rouletteObject);
		roulette.tapadera = Kit.Obj("Tapadera", rouletteObject);
		// Both icons start hidden, the prize icon at index 0 and the no-prize icon at index 1.
		roulette.icons = new[] { Kit.Obj("PrizeIcon", rouletteObject, false), Kit.Obj("NoPrizeIcon", rouletteObject, false) };
		roulette.SmallDiamond = Kit.Picture("SmallDiamond", rouletteObject);
		roulette.SmallRewText = Kit.Label("SmallReward", rouletteObject);
		roulette.BigDiamond = Kit.Picture("BigDiamond", rouletteObject);
		roulette.BigRewText = Kit.Label("BigReward", rouletteObject);
		roulette.DiamondCostText = Kit.Label("DiamondCost", rouletteObject);
		roulette.diamondSprite = Kit.Blank("Diamond");
		roulette.diamondSound = new AudioClip("DiamondSound", 0.3f);
		roulette.audioSource = new[] { rouletteObject.AddComponent<AudioSource>(), rouletteObject.AddComponent<AudioSource>() };
		// The top bar's diamond icon is passed on as the DiamondTarget transform.
		roulette.DiamondTarget = diamondIcon.transform;
		// The roulette shares the X2 and Collect final buttons with the results window rather than
		// having buttons of its own.
		roulette.MyButtons = new[] { after.finalButtons[2], after.finalButtons[3] };
		roulette.buttonsParent = Kit.Obj("RouletteButtons", rouletteObject, false);
		Kit.Anim(roulette.buttonsParent, "RuletaMultiButtonsOut", 0.5f);
		// The x2 label is plain text with no AutoLocalizingText.
		Kit.Label("Label", Kit.Button("RespinOrX2", roulette.buttonsParent, roulette.RespinOrX2).gameObject, "x2");
		roulette.BigText = Kit.Label("Label", Kit.Button("RouletteCollect", roulette.buttonsParent, roulette.Collect).gameObject);

		// The VideoAds component and the roulette refer to each other, and both panels' video
		// buttons call the same ShowVideo.
		var asker = rouletteObject.AddComponent<VideoAds>();
		asker.roulette = roulette;
		roulette.respinAsker = asker;
		roulette.respinPanel = Kit.Obj("RespinPanel", rouletteObject, false);
		Kit.Button("RespinVideo", roulette.respinPanel, asker.ShowVideo);
		Kit.Localized(Kit.Label("Label", Kit.Button("RespinClose", roulette.respinPanel, () => roulette.respinPanel.SetActive(false)).gameObject), "Button.Close");
		roulette.diamondsX2Panel = Kit.Obj("X2Panel", rouletteObject, false);
		Kit.Button("X2Video", roulette.diamondsX2Panel, asker.ShowVideo);
		Kit.Localized(Kit.Label("Label", Kit.Button("X2Close", roulette.diamondsX2Panel, () => roulette.diamondsX2Panel.SetActive(false)).gameObject), "Button.Close");
		// SpinAgainForVideo and respinPanel are the same object.
		roulette.SpinAgainForVideo = roulette.respinPanel;

		var diamond = Kit.Prefab("FlyingDiamond");
		diamond.AddComponent<Image>();
		diamond.AddComponent<DiamondMove>().speed = 40f;
		roulette.DiamondPrefab = diamond;

		// The results window is handed to the manager last, after all of its references are set.
		manager.afterGame = after;
	}

	static GameObject FinalButton(string name, GameObject parent, string key, UnityEngine.Events.UnityAction onClick)
	{
		// Each final button starts inactive and carries a "PopOut" clip of 0.3 seconds.
		var button = Kit.Button(name, parent, onClick, false).gameObject;
		Kit.Anim(button, "PopOut", 0.3f);
		// A null key shows the literal "x2", and only a non-null key gets AutoLocalizingText. The
		// X2 button is therefore the only unlocalized final button.
		var label = Kit.Label("Label", button, key ?? "x2");
		if (key != null)
			Kit.Localized(label, key);
		return button;
	}
}
