// The Home scene as the editor laid it out: the kept singletons, the level map, the top and bottom
// bars, the chest, the shops, the windows and the Facebook canvas, with the inspector values the
// scripts imply and the buttons wired as the scene wires them. Rebuilt on every load of Home; the
// kept singletons drop their duplicates themselves.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the whole Home scene in code. The host registers Build under the name "Home" and runs it
/// each time that scene loads. Build lays out the objects, fills the inspector fields and wires the
/// button listeners. Most listeners are lambdas over Build's locals, so each one acts on the
/// instances made in that same call.
/// </summary>
public static class HomeScene
{
	/// <summary>
	/// Derived sizes: 120 / 6 gives 20 checkpoints, (10 - 1) * 4 gives 36 chest items, and 8 * 5
	/// gives 40 statistics items. Integer division drops any levels past the last full group of 6,
	/// so a LevelCount that is not a multiple of LevelsPerCheckPoint loses checkpoints.
	/// </summary>
	public const int LevelCount = 120, LevelsPerCheckPoint = 6, StageCount = 3, MissionCount = 30, GearTypes = 8, ShopGearTypes = 4, GearPerType = 10;

	/// <summary>
	/// Seven modes, indexed by level number modulo 7 for levels above 2 that are not multiples of
	/// 12. For example, level 3 gets dianaStatic, level 7 gets freeKick and level 13 gets penalty.
	/// Tournament is not in this list, so only multiples of 12 get it.
	/// </summary>
	static readonly LevelSystem.GameMode[] ModeCycle =
	{
		LevelSystem.GameMode.freeKick, LevelSystem.GameMode.penalty, LevelSystem.GameMode.palo, LevelSystem.GameMode.dianaStatic,
		LevelSystem.GameMode.circles, LevelSystem.GameMode.goalSpot, LevelSystem.GameMode.dianaMobile,
	};

	public static void Build()
	{
		// Kept singletons first: DataSaver's Awake calls on them.
		Kit.Obj("MacroAdsManager").AddComponent<MacroAdsManager>();
		// FacebookManager.Instance is read later inside click lambdas, at click time, not while
		// building.
		Kit.Obj("FacebookManager").AddComponent<FacebookManager>();
		Kit.Obj("FlurryUse").AddComponent<FlurryUse>();
		var db = Kit.Obj("DataBaseManager").AddComponent<DataBaseManager>();
		// Each setting comes from the environment variable and falls back to the literal when that
		// variable is unset or empty.
		db.db_host = Setting("DB_HOST", "localhost");
		db.db_user = Setting("DB_USER", "football");
		db.db_name = Setting("DB_NAME", "football");
		db.db_password = Setting("DB_PASSWORD", "football");
		Kit.Obj("GPGSManager").AddComponent<GPGSManager>();
		var saver = Kit.Obj("DataSaver").AddComponent<DataSaver>();
		// Gives eight entries of 10, one per gear type, each holding GearPerType.
		saver.equipsAmount = Repeat(GearTypes, GearPerType);
		// Stars per mission (index 0 unused, missions count from 1), with room past the listed ones.
		saver.missionReqs = new int[MissionCount + 11];
		// Starting at 1 leaves index 0 at zero. Entry i is 1 + 2i, so mission 1 needs 3, mission
		// 30 needs 61, and the last index, 40, needs 81.
		for (int i = 1; i < saver.missionReqs.Length; i++)
			saver.missionReqs[i] = 1 + 2 * i;
		// Starts at 1 because missions are numbered from 1, the same as missionNumber below.
		saver.currMission = 1;
		// Passing an array gives a list whose Count is already 10, all zeros, rather than just a
		// capacity of 10.
		saver.lastGoalPoints = new List<int>(new int[10]);
		Kit.Obj("LevelData").AddComponent<LevelData>();

		// The main camera object is kept because the settings window's sound toggles use it as
		// their audioDisabler.
		var audio = Kit.MainCamera();

		var reskiner = Kit.Obj("Reskiner").AddComponent<Reskiner>();
		// The reskiner holds the database manager made above. Its rateWindowLink is read once,
		// further down, when the rate window is wired.
		reskiner.dbm = db;
		var purchaser = Kit.Obj("Purchaser").AddComponent<Purchaser>();
		// The purchaser gets its own AudioSource on the same object.
		purchaser.gameObject.AddComponent<AudioSource>();
		var sounds = Kit.Obj("Sounds");
		var playSound = sounds.AddComponent<PlaySound>();
		// An array of one source, so PlaySound index 0 (used by the side menu button) is the only
		// valid index.
		playSound.audioSource = new[] { sounds.AddComponent<AudioSource>() };
		var splash = Kit.Obj("SplashSounds").AddComponent<SoundSplashManager>();
		splash.gameObject.AddComponent<AudioSource>();
		// An empty clip named Splash, which the chest's collect button passes to the splash
		// manager.
		var splashClip = new AudioClip { name = "Splash" };

		var loadingScreen = Kit.Obj("LoadingScreen");
		var loader = loadingScreen.AddComponent<LevelLoader>();
		// The loading panel starts hidden. The loading bar is a Scrollbar created inside it.
		loader.LoadingScreen = Kit.Obj("LoadingPanel", loadingScreen, false);
		loader.LoadingBar = Kit.Add<Scrollbar>("LoadingBar", loader.LoadingScreen);

		var canvas = Kit.Obj("Canvas");
		// HomeStartActionController sits on the Canvas root. Its fields are filled in the
		// home-flow section near the end of Build, after every object it points to exists.
		var home = canvas.AddComponent<HomeStartActionController>();
		// Canvas children in this order: DataSynch takes child 7 as the gear shop.
		var map = Kit.Obj("Map", canvas);
		var topBar = Kit.Obj("TopBar", canvas);
		var bottomBar = Kit.Obj("BottomBar", canvas);
		// Objects created with false start hidden. Buttons in this scene open them with
		// SetActive(true), or scripts hold them as references.
		var botWindow = Kit.Obj("BotWindow", canvas, false);
		var sideMenu = Kit.Obj("SideMenu", canvas);
		var levelWindow = Kit.Obj("LevelWindow", canvas, false);
		var chest = Kit.Obj("ChestUnlock", canvas);
		// Counting Map as child 0, GearShop is child 7. Adding or removing any object above this
		// line shifts that index.
		var gearShop = Kit.Obj("GearShop", canvas, false);
		var shop = Kit.Obj("DiamondShop", canvas, false);
		var giftWindow = Kit.Obj("GiftWindow", canvas, false);
		var rateWindow = Kit.Obj("RateWindow", canvas, false);
		var settings = Kit.Obj("SettingsWindow", canvas, false);
		var livesReset = Kit.Obj("LivesResetWindow", canvas, false);
		var oldUsers = Kit.Obj("RewardOldUsers", canvas);
		var fireballOffer = Kit.Obj("FireballOffer", canvas);
		var stageComplete = Kit.Obj("StageCompleteWindow", canvas, false);
		// The tutorial blocker and the coin prefab start hidden. The coin prefab is given to the
		// gift window as the coin it moves to the coin icon.
		var tutBlocker = Kit.Picture("TutorialBlocker", canvas, false).gameObject;
		var coinPrefab = Kit.Picture("CoinPrefab", canvas, false).gameObject.AddComponent<CoinMoveMenu>();

		// ---- top bar ----
		topBar.transform.localPosition = new Vector3(0, 40, 0);
		var bar = topBar.AddComponent<TopBarControl>();
		var heart = Kit.Picture("HeartIcon", topBar);
		// The heart icon's current sprite is stored as the whole heart, beside a blank
		// broken-heart sprite. Every heart purchase button in the shop calls ResetBrokenHeart on
		// this component.
		var heartCheck = heart.gameObject.AddComponent<CheckForLives>();
		heartCheck.Heart = heart.sprite;
		heartCheck.BrokenHeart = Kit.Blank("BrokenHeart");
		Kit.Anim(heart.gameObject, "LonelyStarAnim", 1f);
		bar.LivesText = Kit.Label("LivesText", topBar);
		bar.rechargeTimeText = Kit.Label("RechargeTime", topBar);
		var coinIcon = Kit.Picture("CoinIcon", topBar);
		bar.CoinsText = Kit.Label("CoinsText", topBar);
		Kit.Picture("DiamondIcon", topBar);
		bar.Diamonds = Kit.Label("DiamondsText", topBar);
		// A 0.5 second clip named HeartGain.
		bar.animClip = new AnimationClip { name = "HeartGain", length = 0.5f };
		Btn("ShopButton", topBar, () => shop.SetActive(true));
		Btn("GearButton", topBar, () => gearShop.SetActive(true));

		// ---- gear shop (Canvas child 7) ----
		var gear = BuildGearShop(gearShop);

		// ---- level window ----
		var details = levelWindow.AddComponent<LevelDetails>();
		Kit.Anim(levelWindow, "LvlDetails", 0.2f);
		details.ModeTitle = Kit.Label("ModeTitle", levelWindow);
		details.LevelNumberText = Kit.Label("LevelNumber", levelWindow);
		details.Icon = Kit.Picture("ModeIcon", levelWindow);
		details.Icons = Kit.Blanks("ModeIcon", 9);
		details.CostRewText = Kit.Label("Cost", levelWindow);
		details.normalLevel = Kit.Obj("NormalLevel", levelWindow);
		details.GoldReqText = Kit.Label("GoldReq", details.normalLevel);
		details.SilverReqText = Kit.Label("SilverReq", details.normalLevel);
		details.BronzeReqText = Kit.Label("BronzeReq", details.normalLevel);
		details.GoldRewText = Kit.Label("GoldReward", details.normalLevel);
		details.SilverRewText = Kit.Label("SilverReward", details.normalLevel);
		details.BronzeRewText = Kit.Label("BronzeReward", details.normalLevel);
		details.tournamentLevel = Kit.Obj("TournamentLevel", levelWindow, false);
		Kit.Obj("TournamentOpen", details.tournamentLevel);
		Kit.Obj("TournamentLocked", details.tournamentLevel);
		details.bandera = Kit.Picture("Flag", details.tournamentLevel);
		// One flag sprite per stage, three in all.
		details.Banderas = Kit.Blanks("Flag", StageCount);
		// Loc puts a child Text named Label on the button and localizes it with the given key.
		Loc(Btn("PlayButton", levelWindow, details.PrepareLevelToLoad), "Button.Play");
		Loc(Btn("CloseLevelWindow", levelWindow, details.CloseWindow), "Button.Close");

		// ---- map: levels, checkpoints, gifts, the line between levels ----
		var mapScroll = map.AddComponent<ScrollMapPosition>();
		var mapContent = Kit.Obj("MapContent", map);
		// The scroll works on the RectTransform of MapContent, which parents the levels,
		// checkpoints, line, gifts and floating life.
		mapScroll.content = mapContent.AddComponent<RectTransform>();
		details.SaverMap = mapScroll;
		var levelsObject = Kit.Obj("Levels", mapContent);
		var levels = levelsObject.AddComponent<LevelSystem>();
		details.lvlSys = levels;
		// BuildLevels fills levelData, the level buttons and the settings before the checkpoints
		// below are sized from the same constants.
		BuildLevels(levels, levelWindow);
		var checkPoints = Kit.Obj("CheckPoints", mapContent);
		int checkPointCount = LevelCount / LevelsPerCheckPoint;
		levels.checkPointData = new LevelSystem.CheckPoint[checkPointCount];
		levels.references.checkpointsTransforms = new Transform[checkPointCount];
		for (int i = 0; i < checkPointCount; i++)
		{
			// A copy per pass, because all lambdas share the single for-loop variable i. Without
			// this copy every checkpoint button would send 20, the loop's final value.
			int index = i;
			// NextObjects starts as a list of six zeros, one per level in the checkpoint.
			levels.checkPointData[i] = new LevelSystem.CheckPoint { NextObjects = new List<int>(new int[LevelsPerCheckPoint]) };
			// The name shows the checkpoint's first level: i = 0 gives "CheckPoint (1)", i = 1
			// gives "CheckPoint (7)", and the last, i = 19, gives "CheckPoint (115)".
			var point = Btn("CheckPoint (" + (1 + i * LevelsPerCheckPoint) + ")", checkPoints, () => levels.SendReseetData(index)).gameObject;
			Kit.Picture("Stars", point);
			Kit.Picture("Top", point);
			levels.references.checkpointsTransforms[i] = point.transform;
		}
		var line = Kit.Obj("LevelLine", mapContent);
		line.AddComponent<LineRenderer>();
		// LineCreator is given the Levels object, whose children are the level buttons that
		// BuildLevels created.
		line.AddComponent<LineCreator>().LevelsParent = levelsObject.transform;
		var lifeItem = Kit.Picture("LifeFloatingItem", mapContent, false).gameObject;
		// The floating life starts hidden and targets the top bar's heart icon.
		lifeItem.AddComponent<LifeMoveToTarget>().TargetPos = heart.transform;
		levels.references.LifeFloatingItem = lifeItem;
		// The stage-complete window is the travel window that the level system can open.
		levels.references.travelWindow = stageComplete;

		// ---- gifts and their window, the rate window ----
		var reward = giftWindow.AddComponent<WindowReward>();
		Kit.Localized(Kit.Label("Title", giftWindow), "Title.Gift");
		reward.B = Kit.Label("GiftAmount", giftWindow);
		reward.rateWindow = rateWindow;
		reward.coinPrefab = coinPrefab;
		reward.coinTarget = coinIcon.transform;
		// The gift's collect and the rate window's answers carry the home flow on (phases 2 to 4).
		Loc(Btn("GiftCollect", giftWindow, reward.Collect, home.NextPhase), "Button.Collect");
		var gifts = Kit.Obj("Gifts", mapContent);
		// Gifts sit at levels 3, 10 and 20 and give 300, 500 and 1000 coins. Only the first has
		// enableRating set.
		levels.gifts = new[] { Gift(gifts, 3, 300, true), Gift(gifts, 10, 500, false), Gift(gifts, 20, 1000, false) };
		// All three gifts share the same reward window and the same home controller.
		foreach (GiftScript g in levels.gifts)
		{
			g.rewWindow = reward;
			g.homeStarter = home;
		}
		var rate = rateWindow.AddComponent<RateUsScript>();
		// Copies the link value the reskiner holds at this moment. A later change on the reskiner
		// does not reach gameUrl.
		rate.gameUrl = reskiner.rateWindowLink;
		reskiner.rateScript = rate;
		Kit.Localized(Kit.Label("Title", rateWindow), "Title.RateUs");
		// Btn adds listeners in argument order: ClickedYes runs first, then the window closes,
		// then the home flow moves to its next phase.
		Loc(Btn("RateYes", rateWindow, rate.ClickedYes, () => rateWindow.SetActive(false), home.NextPhase), "Button.Yes");
		Loc(Btn("RateNo", rateWindow, () => rateWindow.SetActive(false), home.NextPhase), "Button.No");

		// ---- chest ----
		var chestScript = chest.AddComponent<ChestRewardController>();
		chest.AddComponent<AudioSource>();
		// Three clips with their lengths in seconds: background 1, unlock 2 and collect 1.
		Kit.Anim(chest, "ChestBg", 1f, "ChestUnlock", 2f, "ChestCollect", 1f);
		chestScript.topPart = Kit.Picture("ChestTop", chest);
		chestScript.states = Kit.Blanks("ChestState", 2);
		chestScript.itemImage = Kit.Picture("ChestItem", chest);
		chestScript.textureTaker = gear;
		chestScript.starsText = Kit.Label("ChestStars", chest);
		// The chest's star bar starts empty, at 0.
		chestScript.starsBar = Kit.Bar("ChestBar", chest, 0f);
		chestScript.reciverStar = Kit.Picture("ChestStarReceiver", chest).gameObject;
		Kit.Anim(chestScript.reciverStar, "StarReceive", 0.3f);
		// Six star effects, each a hidden picture carrying its own ParticleSystem.
		chestScript.stars = new GameObject[6];
		for (int i = 0; i < chestScript.stars.Length; i++)
		{
			chestScript.stars[i] = Kit.Picture("ChestStar (" + i + ")", chest, false).gameObject;
			chestScript.stars[i].AddComponent<ParticleSystem>();
		}
		// One item per (item 1..9, shop category), in the order DataSaver.InitializeEquipmentsList unlocks
		// in, each asking 5 stars more than the one before (CheckStars's example: 5, 10).
		chestScript.items = new ChestRewardController.Item[(GearPerType - 1) * ShopGearTypes];
		// Item k sits at (k % 4, 1 + k / 4) and needs 5(k + 1) stars. For example, k = 0 is (0, 1)
		// at 5 stars, k = 5 is (1, 2) at 30, and the last, k = 35, is (3, 9) at 180. The y value
		// starts at 1, so item 0 of a category is never a chest reward.
		for (int k = 0; k < chestScript.items.Length; k++)
			chestScript.items[k] = new ChestRewardController.Item { itemLocation = new Vector2(k % ShopGearTypes, 1 + k / ShopGearTypes), starsReq = 5 * (k + 1) };
		chestScript.startActions = home;
		// After CollectChest, the same click plays the splash clip.
		chestScript.chestButton = Btn("CollectChest", chest, chestScript.CollectChest, () => splash.PlaySound(splashClip));

		// ---- bottom bar and its window: travels, missions, statistics ----
		var call = bottomBar.AddComponent<CallBotWindow>();
		bottomBar.AddComponent<RectTransform>();
		bottomBar.AddComponent<BannerAdjuster>();
		var botScript = botWindow.AddComponent<BotWindowScript>();
		Kit.Anim(botWindow, "BotWindowIn", 0.5f, "BotWindowOut", 0.8f);
		call.BotWindow = botWindow;
		// A chained assignment, so CallBotWindow and BotWindowScript share one Text for the title
		// and one Image for the icon.
		call.title = botScript.Title = Kit.Label("Title", botWindow);
		call.iconImage = botScript.Icon = Kit.Picture("Icon", botWindow);
		// CallBotWindow holds four icon sprites and BotWindowScript holds three, the same split as
		// Content (four entries) and Items (three).
		call.icons = Kit.Blanks("BotIcon", 4);
		botScript.Icons = Kit.Blanks("BotIcon", 3);
		botScript.callin = call;
		var noPage = Kit.Obj("NoPage", botWindow, false);
		var travels = Kit.Obj("TravelsPage", botWindow, false);
		var missions = Kit.Obj("MissionsPage", botWindow, false);
		var statistics = Kit.Obj("StatisticsPage", botWindow, false);
		// NoPage is at 0. The bottom buttons pass 1 for travels, 2 for missions and 3 for
		// statistics, which are these positions.
		call.Content = new[] { noPage.transform, travels.transform, missions.transform, statistics.transform };
		// Items leaves out NoPage, so each page here sits one position lower than in Content.
		botScript.Items = new[] { travels, missions, statistics };
		var initializer = missions.AddComponent<MissionInitializer>();
		var travelsButton = Btn("TravelsButton", bottomBar, () => call.CallMe(1));
		var statisticsButton = Btn("StatisticsButton", bottomBar, () => call.CallMe(3));
		// Child 2: CallBotWindow.Start may click it to open the missions page.
		var missionsButton = Btn("MissionsButton", bottomBar, () => call.CallMe(2), initializer.InitializeAll);
		// Listed in the bottom bar's child order: travels, statistics, missions.
		botScript.butts = new[] { travelsButton, statisticsButton, missionsButton };
		// Closing runs the window's own close first and then the home controller's CloseBotWindow.
		Btn("CloseBotWindow", botWindow, botScript.closeWindow, home.CloseBotWindow);

		var stages = Kit.Obj("Stages", travels);
		// Each stage starts with its locked view shown, its unlocked view hidden, one required cup
		// and a go button that is not interactable.
		for (int s = 0; s < StageCount; s++)
		{
			var stage = Kit.Obj("Stage (" + (s + 1) + ")", stages);
			var item = stage.AddComponent<TravelItem>();
			item.reqCups = 1;
			item.botWindow = botScript;
			item.lvlLoader = loader;
			item.content = Kit.Obj("Unlocked", stage, false);
			item.contentLocked = Kit.Obj("Locked", stage);
			item.cupsBar = Kit.Add<Scrollbar>("CupsBar", item.content);
			item.starsBar = Kit.Add<Scrollbar>("StarsBar", item.content);
			item.cupsText = Kit.Label("Cups", item.content);
			item.starsText = Kit.Label("Stars", item.content);
			// No listeners are passed, so the go button does nothing unless a script adds one.
			item.goButton = Btn("GoToStage (" + (s + 1) + ")", stage);
			item.goButton.interactable = false;
		}

		var missionList = Kit.Obj("MissionList", missions);
		initializer.missions = new SingleMissionScript[MissionCount];
		// Missions count from 1 and are stored at m - 1. Every fifth mission pays 10m diamonds
		// (mission 5 pays 50, mission 30 pays 300). The others pay 100m coins (mission 1 pays 100,
		// mission 29 pays 2900).
		for (int m = 1; m <= MissionCount; m++)
		{
			var entry = Kit.Obj("Mission (" + m + ")", missionList);
			var mission = entry.AddComponent<SingleMissionScript>();
			mission.missionNumber = m;
			mission.rewardType = m % 5 == 0 ? SingleMissionScript.RewardType.Diamonds : SingleMissionScript.RewardType.Coins;
			mission.rewardAmount = m % 5 == 0 ? 10 * m : 100 * m;
			mission.progressText = Kit.Label("Progress", entry);
			mission.progressBar = Kit.Bar("ProgressBar", entry, 0f);
			mission.rewardText = Kit.Label("Reward", entry);
			// The done and locked marks start hidden.
			mission.doneMark = Kit.Label("Done", entry, "Done", false).gameObject;
			mission.lockedMark = Kit.Label("Locked", entry, "Locked", false).gameObject;
			mission.claimButton = Btn("ClaimMission (" + m + ")", entry, mission.ClaimReward);
			mission.initializer = initializer;
			initializer.missions[m - 1] = mission;
		}

		var stats = statistics.AddComponent<StatisticsScript>();
		string[] statNames = { "Shots", "Goals", "TopCornerGoals", "PoleHits", "BestStreak", "MaxDistance", "SuperShots", "Missions", "Items", "Levels" };
		// Texts and Percents are parallel arrays, one row per stat name. Adding a name adds a row
		// to both.
		stats.Texts = new Text[statNames.Length];
		stats.Percents = new Text[statNames.Length];
		for (int i = 0; i < statNames.Length; i++)
		{
			var row = Kit.Obj("Stat" + statNames[i], statistics);
			stats.Texts[i] = Kit.Label("Value", row);
			stats.Percents[i] = Kit.Label("Percent", row);
		}
		stats.TotalMissions = MissionCount;
		stats.TotalLevels = LevelCount;
		// 8 gear types times 5 gives 40.
		stats.TotalItems = GearTypes * 5;

		Kit.Label("Message", stageComplete, "Stage complete!");
		// OK hides the stage-complete window and then opens the travels page (page 1).
		Loc(Btn("StageCompleteOk", stageComplete, () => stageComplete.SetActive(false), () => call.CallMe(1)), "Button.Ok");

		// ---- side menu: Facebook, settings, share, invite, friends, Play Games ----
		var menu = sideMenu.AddComponent<MainButtonScript>();
		var menuItems = new List<GameObject>();
		// A local helper for side-menu entries. Each entry starts hidden, is localized when a key
		// is given, and is collected into menuItems. MenuButton and FacebookButton use Btn
		// directly, so they are not in the menu's Items.
		Button MenuItem(string name, string key, params UnityAction[] actions)
		{
			var b = Btn(name, sideMenu, actions);
			b.gameObject.SetActive(false);
			if (key != null)
				Loc(b, key);
			menuItems.Add(b.gameObject);
			return b;
		}
		Btn("MenuButton", sideMenu, menu.Click, () => playSound.PlayTheSound(0));
		var facebookButton = Btn("FacebookButton", sideMenu).gameObject;
		MenuItem("SettingsButton", "Title.Settings", () => settings.SetActive(true));
		MenuItem("ShareButton", "Button.Share", () => FacebookManager.Instance.AppShare());
		MenuItem("InviteButton", "Button.Invite", () => FacebookManager.Instance.AppInvite());
		// Friends: the Facebook window, which signed in shows the status panel with the friends list.
		var friendsButton = MenuItem("FriendsButton", "Title.Friends");
		MenuItem("PlayGamesButton", null, () => GPGSManager.Instance.Login());
		// The array is taken after all five entries exist. An entry made after this line would not
		// be in Items.
		menu.Items = menuItems.ToArray();

		Kit.Localized(Kit.Label("Title", settings), "Title.Settings");
		var toggles = settings.AddComponent<SoundToggles>();
		toggles.audioDisabler = audio;
		// Index 0 is passed for music and 1 for sound.
		Btn("MusicToggle", settings, () => toggles.Toggle(0));
		Btn("SoundToggle", settings, () => toggles.Toggle(1));
		Loc(Btn("CloseSettings", settings, () => settings.SetActive(false)), "Button.Close");

		// ---- diamond shop ----
		var shopScript = shop.AddComponent<ShopScript>();
		Kit.Localized(Kit.Label("Title", shop), "Title.Shop");
		shopScript.maxLivesText = Kit.Label("MaxLives", shop);
		string[] heartButtons = { "BuyFullHearts", "BuyMaxHeart1", "BuyMaxHeart3", "BuyMaxHeart10" };
		string[] coinButtons = { "BuyCoins10000", "BuyCoins5000", "BuyCoins14000", "BuyCoins55000" };
		// item copies the loop variable so each pair of buttons buys its own index, 0 to 3. Heart
		// purchases also reset the broken heart on the top bar.
		for (int i = 0; i < 4; i++)
		{
			int item = i;
			Loc(Btn(heartButtons[i], shop, () => shopScript.PurchaseHearts(item), heartCheck.ResetBrokenHeart), "Button.Buy");
			Loc(Btn(coinButtons[i], shop, () => shopScript.PurchaseCoins(item)), "Button.Buy");
		}
		// Each foreach pass has its own product variable, so each lambda buys its own product.
		// Substring(9) strips the nine-character "diamonds_" prefix, so "diamonds_1000" gives
		// "BuyDiamonds1000" and "vidas_50" gives "BuyLives50".
		foreach (string product in new[] { "diamonds_1000", "diamonds_3000", "diamonds_9000", "diamonds_20000", "diamonds_100000", "vidas_50" })
			Loc(Btn(product == "vidas_50" ? "BuyLives50" : "BuyDiamonds" + product.Substring(9), shop, () => purchaser.BuyConsumable(product)), "Button.Buy");
		shopScript.fullLivesWindow = Notice(shop, "FullLivesWindow", "Your lives are full");
		shopScript.noDiamondsWindow = Notice(shop, "NoDiamondsWindow", "Not enough diamonds");
		Loc(Btn("CloseShop", shop, () => shop.SetActive(false)), "Button.Close");

		// ---- fireball offer (on the visit that reaches MaxTimes) ----
		var offer = fireballOffer.AddComponent<FreeFireBalls>();
		Kit.Anim(fireballOffer, "OfferIn", 0.5f);
		// Matches the section heading: the offer belongs to the visit that reaches 3.
		offer.MaxTimes = 3;
		offer.purchaser = purchaser;
		var offerPanel = Kit.Obj("FireballOfferPanel", fireballOffer, false);
		offer.offerPrice = Kit.Label("FireballOfferPrice", offerPanel);
		// Buys the "fireball_20" consumable through the same purchaser the shop uses.
		Loc(Btn("FireballOfferBuy", offerPanel, () => purchaser.BuyConsumable("fireball_20")), "Button.Buy");
		Loc(Btn("FireballOfferClose", offerPanel, () => offerPanel.SetActive(false)), "Button.Close");

		// ---- lives reset at a checkpoint ----
		var resetScript = livesReset.AddComponent<LivesReset>();
		resetScript.lvlSys = levels;
		resetScript.livesText = Kit.Label("LivesResetText", livesReset, "");
		// The price label carries a DiamondPrice component.
		Kit.Label("LivesResetPrice", livesReset).gameObject.AddComponent<DiamondPrice>();
		Loc(Btn("ConfirmLivesReset", livesReset, resetScript.Confirmed), "Button.Yes");
		Loc(Btn("CancelLivesReset", livesReset, () => livesReset.SetActive(false)), "Button.No");
		// Both references point to the same window.
		levels.references.LivesResetor = livesReset;
		levels.references.LivesResetorOne = livesReset;

		// ---- reward for players of the old version ----
		var oldReward = Kit.Obj("OldUsersWindow", oldUsers, false);
		var oldPanel = Kit.Obj("Panel", oldReward);
		Kit.Label("RewardText", oldPanel);
		// DataSaver.instance is resolved at click time. The reward is given before the window
		// hides.
		Loc(Btn("RewardOldUsersCollect", oldPanel, () => DataSaver.instance.GiveReward(), () => oldReward.SetActive(false)), "Button.Collect");

		// ---- home flow ----
		home.chestScript = chestScript;
		// The missions button is the home controller's botButton, which is child 2 of the bottom
		// bar.
		home.botButton = missionsButton;
		home.levelSystem = levels;
		home.rateWindow = rateWindow;
		home.loader = loader;
		home.tutBlocker = tutBlocker;
		home.tutDesactivate = sideMenu;

		// Both the Facebook button and the friends menu entry get ShowFacebookWindow inside this
		// call.
		BuildFacebookCanvas(facebookButton, friendsButton);
	}

	/// <summary>
	/// Fills the level system with LevelCount + 1 levels. Index 0 holds data but has no button.
	/// Every other level gets a locked, non-interactable button under the Levels object.
	/// </summary>
	static void BuildLevels(LevelSystem levels, GameObject levelWindow)
	{
		var parent = levels.gameObject;
		var refs = levels.references;
		refs.upPartLocked = Kit.Blank("UpLocked");
		refs.upPartNormal = Kit.Blank("UpNormal");
		refs.upPartGold = Kit.Blank("UpGold");
		refs.upPartSelected = Kit.Blank("UpSelected");
		refs.downPartStars0 = Kit.Blank("Stars0");
		refs.downPartStars1 = Kit.Blank("Stars1");
		refs.downPartStars2 = Kit.Blank("Stars2");
		refs.downPartStars3 = Kit.Blank("Stars3");
		refs.goldCup = Kit.Blank("GoldCup");
		refs.NormalUp = Kit.Blank("CheckPointUp");
		refs.window = levelWindow;
		// The click sound is an AudioSource on the Levels object itself.
		refs.clickSound = parent.AddComponent<AudioSource>();

		// Both arrays hold 121 entries. levelTransforms[0] stays null because level 0 gets no
		// button.
		levels.levelData = new LevelSystem.Level[LevelCount + 1];
		refs.levelTransforms = new Transform[LevelCount + 1];
		var settings = levels.settings;
		settings.levelingDifficulty = new int[LevelCount + 1];
		// The loop is inclusive of LevelCount. Examples: level 5 and level 13 use the timer (n % 8
		// == 5), levels 1 and 2 give 5 shots, and level 10 rewards 100, 200 and 400.
		for (int n = 0; n <= LevelCount; n++)
		{
			// Level 0 is the placeholder the star list starts with; every 12th level is a cup final.
			var data = new LevelSystem.Level
			{
				selectedGameMode = n <= 2 ? LevelSystem.GameMode.freeKick : n % 12 == 0 ? LevelSystem.GameMode.tournament : ModeCycle[n % ModeCycle.Length],
				gameLimit = n % 8 == 5 ? LevelSystem.GameLimit.timer : LevelSystem.GameLimit.shots,
				scoreType = LevelSystem.ScoreType.points,
				maxShots = n <= 2 ? 5 : 10,
				cost = 1,
				wall = n % 3 == 0,
				bronzeReward = 50 + 5 * n,
				silverReward = 100 + 10 * n,
				goldReward = 200 + 20 * n,
			};
			// Targets kept on the level (SetupLevels works most of them out again): tournaments use them, the
			// tutorial sends levels 1 and 2 and the old-save conversion reads them before SetupLevels runs.
			data.star1Req = data.maxShots * 20 * (n % 12 == 0 ? 5 : 1);
			// With star1Req above, level 1 (5 shots) needs 100, 200 and 300. Level 12 (10 shots,
			// times 5 for the final) needs 1000, 2000 and 3000.
			data.star2Req = data.maxShots * 40 * (n % 12 == 0 ? 5 : 1);
			data.star3Req = data.maxShots * 60 * (n % 12 == 0 ? 5 : 1);
			levels.levelData[n] = data;
			// Levels 0 to 39 get 0, 40 to 79 get 1, and 80 to 120 get 2, because 120 / 40 = 3 is
			// clamped.
			settings.levelingDifficulty[n] = Math.Min(n / 40, 2);
			if (n == 0)
				continue;
			// A copy for the closure, so each button sends its own level number and not the loop's
			// final value.
			int level = n;
			var button = Btn("Level (" + n + ")", parent, () => levels.SendData(level));
			button.interactable = false;
			// The buttons rise 150 units per level and swing sideways with a sine. Level 1 sits
			// near x 57.5, y 150, and level 3 near x 119.7, y 450.
			button.transform.localPosition = new Vector3(120 * Mathf.Sin(n * 0.5f), 150 * n, 0);
			Kit.Anim(button.gameObject, "LevelSelected", 1f);
			var top = Kit.Picture("Top", button.gameObject);
			// Every level starts with the locked top sprite and an empty number label.
			top.sprite = refs.upPartLocked;
			Kit.Label("Number", top.gameObject, "", false);
			var bottom = Kit.Picture("Bottom", button.gameObject);
			Kit.Picture("Cup", bottom.gameObject);
			refs.levelTransforms[n] = button.transform;
		}
		// Three values, as many as the levelingDifficulty entries above can take (0, 1, 2).
		settings.difficultyModifiers = new[] { 0.8f, 0.9f, 1f };
		settings.starsModifiers = new[] { 0.5f, 0.75f, 1f, 0.5f, 0.75f, 1f, 0.5f, 0.75f, 1f };
		settings.learningCurveModifiers = new float[10];
		settings.skillLevelUpReq = new int[10];
		for (int s = 0; s < 10; s++)
		{
			// The learning-curve modifier runs from 0.5 to 0.95. The skill level-up requirement
			// runs from 3000 to 12000.
			settings.learningCurveModifiers[s] = 0.5f + 0.05f * s;
			settings.skillLevelUpReq[s] = 3000 + 1000 * s;
		}
	}

	/// <summary>
	/// Builds the gear shop on the given object and returns its CustomizationManager, which the
	/// chest also uses.
	/// </summary>
	static CustomizationManager BuildGearShop(GameObject shop)
	{
		var gear = shop.AddComponent<CustomizationManager>();
		shop.AddComponent<AudioSource>();
		gear.game = "WorldCup";
		// Only four categories appear in the shop, although the saver counts eight gear types.
		gear.imagenes = new CustomizationManager.Objetos[ShopGearTypes];
		for (int t = 0; t < ShopGearTypes; t++)
		{
			var prices = new int[GearPerType];
			// Starting at 1 leaves item 0 free. Item 1 costs 500 and item 9 costs 2100.
			for (int i = 1; i < GearPerType; i++)
				prices[i] = 300 + 200 * i;
			// Ten blank images per category, one for each price.
			gear.imagenes[t] = new CustomizationManager.Objetos { imagen = Kit.Blanks("Gear " + t, GearPerType), precio = prices };
		}
		// Five temporary materials and five in-use materials, all on the Standard shader.
		gear.tempMats = Kit.Named("Temp", 5, () => new Material(Shader.Find("Standard")));
		gear.usingMats = Kit.Named("Using", 5, () => new Material(Shader.Find("Standard")));
		gear.viewSocks = new Material(Shader.Find("Standard")) { name = "ViewSocks" };
		gear.usingSocks = new Material(Shader.Find("Standard")) { name = "UsingSocks" };
		gear.viewEsf = new Material(Shader.Find("Standard")) { name = "ViewSphere" };
		gear.usingEsf = new Material(Shader.Find("Standard")) { name = "UsingSphere" };
		gear.viewHex = new Material(Shader.Find("Standard")) { name = "ViewHex" };
		gear.usingHex = new Material(Shader.Find("Standard")) { name = "UsingHex" };
		gear.sphereBall = Kit.Obj("SphereBall", shop);
		// The sphere ball starts shown and the hex ball starts hidden.
		gear.hexBall = Kit.Obj("HexBall", shop, false);
		gear.checkedSprite = Kit.Blank("Checked");
		gear.lockedSprite = Kit.Blank("Locked");
		gear.toUnlockIcons = Kit.Blanks("UnlockIcon", ShopGearTypes);

		var categories = Kit.Obj("GearCategories", shop);
		for (int t = 0; t < ShopGearTypes; t++)
		{
			int type = t;
			Btn("GearCategory (" + t + ")", categories, () => gear.SelectItemsType(type));
		}
		var items = Kit.Obj("GearItems", shop);
		gear.content = items.transform;
		// The loop is inclusive, so it makes 11 buttons: items 0 to 9 plus a "GearItemSoon" entry.
		// That last one's action is a null UnityAction, which Btn skips. The cast gives the
		// conditional a single type.
		for (int i = 0; i <= GearPerType; i++)
		{
			int number = i;
			var item = Btn(i < GearPerType ? "GearItem (" + i + ")" : "GearItemSoon", items, i < GearPerType ? () => gear.SelectEquip(number) : (UnityAction)null);
			Kit.Picture("Image", item.gameObject);
			Kit.Picture("Mark", item.gameObject);
		}
		// The buy panel starts hidden and holds the price text and the buy button.
		gear.toDisable = Kit.Obj("GearBuyPanel", shop, false);
		gear.priceText = Kit.Label("GearPrice", gear.toDisable);
		Loc(Btn("GearBuy", gear.toDisable, gear.PurchaseSelected), "Button.Buy");
		gear.unlockWarning = Kit.Obj("GearUnlockWarning", shop, false);
		Kit.Picture("UnlockIcon", gear.unlockWarning);
		Kit.Label("UnlockText", gear.unlockWarning, "Unlock it in the chest");
		gear.noCoinsWindow = Notice(shop, "NoCoinsWindow", "Not enough coins");
		// Closing saves the equipment, then shows the current gear, then hides the shop, in that
		// order.
		var close = Btn("CloseGearShop", shop, gear.SaveEquipment, gear.ViewCurrent, () => shop.SetActive(false));
		Loc(close, "Button.Close");

		var share = shop.AddComponent<NativeShare>();
		var shareButton = Btn("ShareOutfit", shop, share.ShareBtnPress);
		Loc(shareButton, "Button.Share");
		// The controls hidden during a share, with a logo shown in their place. The logo starts
		// hidden.
		share.toDeactivate = new[] { categories, items, close.gameObject, shareButton.gameObject, gear.toDisable, gear.unlockWarning };
		share.toActivate = new[] { Kit.Picture("ShareLogo", shop, false).gameObject };
		return gear;
	}

	/// <summary>
	/// Builds a separate root canvas for the Facebook windows. The log button passed in must carry
	/// a Button, which Btn gives it.
	/// </summary>
	static void BuildFacebookCanvas(GameObject logButton, Button friendsButton)
	{
		var canvas = Kit.Obj("FacebookCanvas");
		var ui = canvas.AddComponent<FacebookUIController>();
		ui.logButton = logButton;
		logButton.GetComponent<Button>().onClick.AddListener(ui.ShowFacebookWindow);
		friendsButton.onClick.AddListener(ui.ShowFacebookWindow);

		ui.loadingPanel = Kit.Obj("FacebookLoadingPanel", canvas, false);
		ui.initStatusText = Kit.Label("InitStatusText", ui.loadingPanel);
		// The exit button starts hidden and runs AcceptTimeOut, the same handler as the timeout
		// window's OK.
		ui.exitButton = Btn("FacebookExitButton", canvas, ui.AcceptTimeOut).gameObject;
		ui.exitButton.SetActive(false);

		ui.facebookLoginPanel = Closer("FacebookLoginPanel", canvas);
		ui.loginDescriptionText = Kit.Label("LoginDescription", ui.facebookLoginPanel, "Sign in to keep your progress in the cloud");
		ui.loginButton = Btn("FacebookLoginButton", ui.facebookLoginPanel);
		// The AnimationCloser that Closer added to this panel closes it.
		Btn("FacebookPanelClose", ui.facebookLoginPanel, ui.facebookLoginPanel.GetComponent<AnimationCloser>().CloseWindow);

		ui.facebookLoginStatus = Closer("FacebookLoginStatus", canvas);
		ui.connectStatusText = Kit.Label("ConnectStatusText", ui.facebookLoginStatus);
		Btn("FacebookStatusClose", ui.facebookLoginStatus, ui.facebookLoginStatus.GetComponent<AnimationCloser>().CloseWindow);
		Loc(Btn("FriendsListButton", ui.facebookLoginStatus, () => FacebookManager.Instance.GetFriends()), "Title.Friends");

		ui.loginGift = Closer("LoginGift", canvas);
		ui.fireballContainer = Kit.Picture("FireballContainer", ui.loginGift).gameObject;
		ui.description = Kit.Label("GiftDescription", ui.loginGift, "Thanks for signing in: 5 super shots!");
		var giftButton = Btn("FacebookGiftCollect", ui.loginGift, ui.GiveFacebookReward);
		// Keeps the gift button's label Text as the controller's buttonText.
		ui.buttonText = Loc(giftButton, "Button.Collect");

		ui.conflictWindow = Kit.Obj("ConflictWindow", canvas, false);
		Kit.Label("ConflictText", ui.conflictWindow, "Your progress here differs from the cloud");
		var conflict = ui.conflictWindow;
		// The compare button hides the conflict window and then opens the compare panel.
		Btn("CompareButton", conflict, () => conflict.SetActive(false), ui.ShowCompareWindow);

		ui.comparePanel = Kit.Obj("ComparePanel", canvas, false);
		ui.localProgress = Progress("Local", ui.comparePanel);
		ui.cloudProgress = Progress("Cloud", ui.comparePanel);
		// KeepCloud passes true and KeepLocal passes false.
		Btn("KeepCloud", ui.comparePanel, () => ui.ShowConfirmationWindow(true));
		Btn("KeepLocal", ui.comparePanel, () => ui.ShowConfirmationWindow(false));

		ui.confirmationWindow = Closer("ConfirmationWindow", canvas);
		Loc(Btn("ConfirmYes", ui.confirmationWindow, ui.AcceptConfirmation), "Button.Yes");
		Loc(Btn("ConfirmNo", ui.confirmationWindow, ui.CancelConfirmation), "Button.No");

		ui.timeOutWindow = Closer("TimeOutWindow", canvas);
		Loc(Btn("TimeOutOk", ui.timeOutWindow, ui.AcceptTimeOut), "Button.Ok");
	}

	// ---- helpers ----

	static string Setting(string name, string fallback)
	{
		// An unset or empty variable gives the fallback. With DB_HOST unset, the host is
		// "localhost".
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? fallback : value;
	}

	/// <summary>
	/// Builds an array of count copies of value. Repeat(8, 10) gives eight tens.
	/// </summary>
	static int[] Repeat(int count, int value)
	{
		var a = new int[count];
		for (int i = 0; i < count; i++)
			a[i] = value;
		return a;
	}

	/// <summary>A button with its onClick listeners in the inspector's order.</summary>
	static Button Btn(string name, GameObject parent, params UnityAction[] actions)
	{
		// Null entries are skipped. The others keep their argument order.
		var button = Kit.Button(name, parent);
		foreach (UnityAction action in actions)
			if (action != null)
				button.onClick.AddListener(action);
		return button;
	}

	static Text Loc(Button button, string key)
	{
		// Returns the label so a caller can keep it, as the Facebook gift button does.
		return Kit.Localized(Kit.Label("Label", button.gameObject), key);
	}

	/// <summary>A small closed window with a message and an OK button that closes it.</summary>
	static GameObject Notice(GameObject parent, string name, string message)
	{
		// The window starts hidden. Its OK button's name comes from the window name with "Window"
		// replaced by "Ok": "NoCoinsWindow" gives "NoCoinsOk".
		var window = Kit.Obj(name, parent, false);
		Kit.Label("Message", window, message);
		Loc(Btn(name.Replace("Window", "Ok"), window, () => window.SetActive(false)), "Button.Ok");
		return window;
	}

	/// <summary>A closed window that AnimationCloser closes with its "CloseAnim" clip and a sound.</summary>
	static GameObject Closer(string name, GameObject parent)
	{
		var window = Kit.Obj(name, parent, false);
		Kit.Anim(window, "CloseAnim", 0.3f);
		// The closer gets its own AudioSource and an empty clip named WindowSound as openWindow.
		var closer = window.AddComponent<AnimationCloser>();
		closer.audioSource = window.AddComponent<AudioSource>();
		closer.openWindow = new AudioClip { name = "WindowSound" };
		return window;
	}

	static FacebookUIController.ProgressUI Progress(string side, GameObject parent)
	{
		// Makes the panel "LocalProgress" or "CloudProgress" with six labels for the compare
		// window.
		var panel = Kit.Obj(side + "Progress", parent);
		return new FacebookUIController.ProgressUI
		{
			coins = Kit.Label("Coins", panel),
			diamonds = Kit.Label("Diamonds", panel),
			hearts = Kit.Label("Hearts", panel),
			totalStars = Kit.Label("Stars", panel),
			maxProgress = Kit.Label("MaxProgress", panel),
			equipment = Kit.Label("Equipment", panel),
		};
	}

	static GiftScript Gift(GameObject parent, int level, int coins, bool rating)
	{
		var gift = Kit.Picture("Gift (" + level + ")", parent).gameObject;
		// The gift starts at scale zero, so it has no visible size until something scales it up.
		gift.transform.localScale = Vector3.zero;
		Kit.Anim(gift, "GiftBounce", 1f);
		var script = gift.AddComponent<GiftScript>();
		script.rewardLevel = level;
		script.rewAmountB = coins;
		script.enableRating = rating;
		return script;
	}
}
