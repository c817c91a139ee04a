// The Home scene's jobs, played through the host as a user would: start, the level map and its
// windows, hearts, chest, shops, bottom window, gifts, settings, sharing, ads and analytics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Analytics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

#pragma warning disable SYSLIB0011

/// <summary>
/// Tests the Home scene as a player would, through Game and the host. Most tests start from an
/// edited save (Game.Home), click through windows, and compare on-screen text and DataSaver fields.
/// Play, PlayHere and Until drive a level to its end and back Home; Until runs frames because the
/// coin and star animations take varying time. CloudTests also uses PlayHere and Text.
/// StartFromOldSave writes the old binary save format to check that it is converted. Handlers on
/// static events are removed in finally, so a failed test leaves no subscriber behind for the next
/// one.
/// </summary>
public class HomeTests
{
	/// <summary>Plays a level from the map (its window may be open already), then comes back Home.</summary>
	static void Play(int level, int goals)
	{
		// After a level, Home can already have the next level's window open, so clicking the map
		// again is skipped.
		if (!Game.Active("LevelWindow"))
			Game.Click("Level (" + level + ")");
		Game.Click("PlayButton");
		Game.Wait(1);
		PlayHere(goals);
	}

	/// <summary>The level on screen: debug goals of 100 points, every shot kicked, then Collect (or Home when lost) back Home.</summary>
	internal static void PlayHere(int goals)
	{
		for (int i = 0; i < goals; i++)
			Game.Click("Goal");
		Game.Kick(10);
		// With zero goals the level is lost, and the lose screen offers HomeButton instead of
		// CollectButton.
		string button = goals == 0 ? "HomeButton" : "CollectButton";
		// Three stars spin the roulette first: its prize is collected.
		Until(() => Game.Active(button) || Game.Active("RouletteButtons"));
		if (Game.Active("RouletteButtons"))
			Game.Click("RouletteCollect");
		Until(() => Game.Active(button));
		// The results' coins land first, as a player waits for them.
		Game.Wait(5);
		Game.Click(button);
		Until(() => Game.Scene() == "Home");
		Game.Wait(1);
	}

	/// <summary>Runs frames until done holds (coins and stars fly at random speeds), at most the given seconds.</summary>
	internal static void Until(Func<bool> done, float seconds = 20)
	{
		// Time advances one frame per pass, so with the default 20 s and frame time f this runs at
		// most 20 / f frames. If done never holds it returns quietly, and the caller's next
		// assertion fails instead.
		for (float t = 0; t < seconds && !done(); t += Host.FrameTime)
			Game.Wait(Host.FrameTime);
	}

	internal static Button Button(string name)
	{
		// Engine.FindAny returning null makes this throw NullReferenceException.
		return Engine.FindAny(name).GetComponent<Button>();
	}

	/// <summary>The text of a child of a named object (several windows have a "Title").</summary>
	internal static string Text(string parent, string child)
	{
		return Engine.FindAny(parent).transform.Find(child).GetComponent<Text>().text;
	}

	[Fact]
	public void FirstStartOpensHomeWithTheNewPlayersWalletAndWritesTheSave()
	{
		// Install stops at the consent scene; only Accept leads on to Home.
		string folder = Game.Install();
		Assert.Equal("GDPR", Game.Scene());
		Game.Click("AcceptButton");
		Assert.Equal("Home", Game.Scene());
		Game.Wait(0.2f);
		// A new player starts with 0 coins, 50 diamonds and 10 full lives.
		Assert.Equal(new[] { "0", "50", "10", "Full" }, new[] { "CoinsText", "DiamondsText", "LivesText", "RechargeTime" }.Select(Game.Text));
		Assert.Equal(5f, (float)Game.Save.superShots);
		Assert.True(Button("Level (1)").interactable);
		Assert.False(Button("Level (2)").interactable);
		Assert.True(File.Exists(Path.Combine(folder, "guardado.octo")));
	}

	[Fact]
	public void AfterConsentTheNextStartGoesStraightToHome()
	{
		Game.Start();
		// The folder variable still points at the first run's save, so this restart sees the
		// stored consent.
		Engine.Reset();
		Host.Start();
		Assert.Equal("Home", Game.Scene());
	}

	[Fact]
	public void ADamagedSaveIsReplacedAndTheTutorialLevelLoads()
	{
		// Text that is not a save is written before the first start.
		string folder = Game.Start(null, f => File.WriteAllText(Path.Combine(f, "guardado.octo"), "not a save"));
		// The damaged file is treated as a new player, who is sent to the first level.
		Assert.Equal("Level1", Game.Scene());
		Assert.NotEqual("not a save", File.ReadAllText(Path.Combine(folder, "guardado.octo")));
	}

	/// <summary>A start from the save of the old version: best scores for levels 1 and 2, then one not played.</summary>
	static string StartFromOldSave()
	{
		// The old format kept best scores, not stars: index 0 unused, then 250 and 300, then zeros
		// for levels not played.
		var old = new DataSaveManager.SaveManager
		{
			coins = 1234, diamonds = 77, lives = 4, maxlives = 12, superShots = 9,
			BestPerLevel = new[] { 0, 250, 300, 0, 0 },
			MissionInt = 2, MissionNumber = 4, AudioBoolss = new[] { true, false },
			totalShoots = 40, totalGoals = 20, TopCornerGoals = 3, PoleHits = 2, BestGoalStreak = 5, MaxDistGoal = 30, superShotsDone = 6,
		};
		return Game.Start(null, f =>
		{
			// The old file is BinaryFormatter output, hence the file-level warning suppression.
			using (FileStream file = File.Create(Path.Combine(f, "systemFileG.octo")))
				new BinaryFormatter().Serialize(file, old);
		});
	}

	[Fact]
	public void AnOldSaveIsConvertedWithItsStarsAndTheOldUsersReward()
	{
		string folder = StartFromOldSave();
		DataSaver save = Game.Save;
		Assert.Equal(new[] { 1234f, 77f, 4f, 12f, 9f }, new[] { save.coins, save.diamonds, save.hearts, save.maxHearts, save.superShots }.Select(p => (float)p));
		// Index 0 is the placeholder 3; the scores 250 and 300 become 2 and 3 stars, and the
		// unplayed zeros are dropped.
		Assert.Equal(new[] { 3, 2, 3 }, save.passedLevelsStars[0]);
		Assert.Equal(new[] { 2, 4 }, new[] { save.currMissionCounter, save.currMission });
		// Each true mutes its channel, so [true, false] means music off and sounds on, matching
		// the snapshot checked next.
		Assert.Equal(new[] { true, false }, save.audioBools);
		Assert.Equal("MusicOffAndSoundsOn", UnityEngine.Audio.AudioMixerSnapshot.Active.name);
		Assert.Equal(new[] { 40, 20, 3, 2, 5, 30, 6 }, new[] { save.totalShoots, save.totalGoals, save.topCornerGoals, save.poleHits, save.bestGoalStreak, save.maxDistGoal, save.superShotsDone });
		// The old file is deleted once it has been converted into the new save.
		Assert.False(File.Exists(Path.Combine(folder, "systemFileG.octo")));
		Assert.True(File.Exists(Path.Combine(folder, "guardado.octo")));
		Assert.True(Game.Active("OldUsersWindow"));
		// The reward amount is read from the screen, so the test depends only on it being positive
		// and being added to the coins.
		int reward = int.Parse(Game.Text("RewardText"));
		Assert.True(reward > 0);
		Game.Click("RewardOldUsersCollect");
		Assert.Equal(1234f + reward, (float)save.coins);
		Assert.Equal((1234 + reward).ToString(), Game.Text("CoinsText"));
		Assert.False(Game.Active("OldUsersWindow"));
	}

	[Fact]
	public void TheLevelWindowShowsTheClickedLevelPlayLoadsItAndHomeKeepsTheMapWhereItWas()
	{
		Game.Home(s => Game.Stars(s, 3, 3, 2, 1, 1, 1));
		// The player has scrolled the map down to level 7.
		Engine.FindAny("MapContent").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -777);
		Game.Click("Level (7)");
		Assert.Equal("Free kick", Game.Text("ModeTitle"));
		Assert.Equal("Level 7", Game.Text("LevelNumber"));
		Assert.Equal(new[] { "200", "300", "400" }, new[] { "BronzeReq", "SilverReq", "GoldReq" }.Select(Game.Text));
		Assert.Equal(new[] { "85", "170", "340" }, new[] { "BronzeReward", "SilverReward", "GoldReward" }.Select(Game.Text));
		Assert.Equal("1", Game.Text("Cost"));
		Game.Click("PlayButton");
		Game.Wait(1);
		Assert.Equal("Level1", Game.Scene());
		// LevelInt carries the clicked level number into the level scene, and Req1 matches the 200
		// shown as BronzeReq.
		Assert.Equal(7, LevelManager.LevelInt);
		Assert.Equal(200, Engine.FindAny("LevelManager").GetComponent<LevelManager>().Req1);
		// Calls LoadHome directly instead of finishing the level.
		Engine.FindAny("LevelManager").GetComponent<LevelManager>().LoadHome();
		Game.Wait(2);
		Assert.Equal("Home", Game.Scene());
		Assert.Equal(new Vector2(0, -777), Engine.FindAny("MapContent").GetComponent<RectTransform>().anchoredPosition);
	}

	[Fact]
	public void WithoutHeartsTheCheckpointOffersALivesResetThatRefillsThemAndReloadsHome()
	{
		// Level 8 is open with no stars yet, and zero hearts block playing it.
		Game.Home(s => { Game.Stars(s, 3, 3, 3, 3, 3, 3, 3, 0); s.hearts = 0; });
		GameObject levels = Engine.FindAny("Levels");
		Game.Click("Level (8)");
		Game.Click("PlayButton");
		Assert.Equal("Home", Game.Scene());
		Assert.True(Game.Active("LivesResetWindow"));
		Game.Click("ConfirmLivesReset");
		Game.Wait(1);
		Assert.Equal("Home", Game.Scene());
		// A different Levels object shows that Home was loaded again, not just redrawn.
		Assert.NotSame(levels, Engine.FindAny("Levels"));
		Assert.Equal(10f, (float)Game.Save.hearts);
		Assert.Equal("10", Game.Text("LivesText"));
		Assert.False(Game.Active("LivesResetWindow"));
	}

	[Fact]
	public void WithoutHeartsTheTutorialsLevelTwoWindowOffersTheLivesReset()
	{
		Game.Home(s => s.hearts = 0);
		Assert.Equal("Level 2", Game.Text("LevelNumber"));
		Game.Click("PlayButton");
		Game.Click("ConfirmLivesReset");
		Assert.Equal(10f, (float)Game.Save.hearts);
	}

	[Fact]
	public void HeartsRechargedWhileAwayAreAddedAndTheTopBarCountsDownToTheNext()
	{
		// Twenty minutes away add one heart and leave 590–600 s on the timer; the range allows for
		// the time the start itself takes.
		Game.Home(s => { s.hearts = 5; s.energy = new EnergyManager(RulesTests.Ago(20 * 60), 5); });
		Assert.Equal(6f, (float)Game.Save.hearts);
		Assert.Equal("6", Game.Text("LivesText"));
		string timer = Game.Text("RechargeTime");
		Assert.Matches(@"^\d+:\d\d$", timer);
		int left = int.Parse(timer.Split(':')[0]) * 60 + int.Parse(timer.Split(':')[1]);
		Assert.InRange(left, 590, 600);
		Game.Save.hearts = 9;
		// One heart short, with the recharge date already 15 minutes old, so the next frames fill
		// the hearts and the timer shows Full.
		Game.Save.energy.SetEnergy(9, 10);
		Game.Save.energy.SetRechargeDate(RulesTests.Ago(15 * 60));
		Game.Wait(1.5f);
		Assert.Equal(new[] { "10", "Full" }, new[] { "LivesText", "RechargeTime" }.Select(Game.Text));
	}

	[Fact]
	public void StarsWonFillTheChestWhichUnlocksItsGearItem()
	{
		Game.Home(s => Game.Stars(s, 3, 3, 3, 2, 2));
		Assert.Equal("8/10", Game.Text("ChestStars"));
		Assert.Equal(0, Game.Save.equipments[1][1]);
		Play(6, 3);
		// The chest's item is recorded in the save only after the star animation, so the test
		// waits for it.
		Until(() => Game.Save.equipments[1][1] == 1);
		Assert.Equal("10/10", Game.Text("ChestStars"));
		Game.Click("CollectChest");
		Assert.Equal("0/15", Game.Text("ChestStars"));
		// After collection the bar is empty again for the next chest, which needs 15 stars.
		Assert.Equal(0f, Engine.FindAny("ChestBar").GetComponent<Image>().fillAmount);
		Assert.Equal(2, Engine.FindAny("ChestUnlock").GetComponent<ChestRewardController>().currItem);
		// What the chest unlocked is on sale in the gear shop.
		Game.Click("GearButton");
		Game.Click("GearCategory (1)");
		Game.Click("GearItem (1)");
		Assert.Equal("500", Game.Text("GearPrice"));
	}

	[Fact]
	public void TheChestsLastItemIsCollectedAndTheHomeFlowGoesOn()
	{
		// Three stars short of every item's requirement (5 + 10 + ... + 180).
		Game.Home(s => { Game.Stars(s, 3); s.savedAllStars = 3327; s.currMissionCounter = 10; });
		Play(2, 3);
		// The counter first shows the total before the new stars and reaches 180/180 only after
		// the chest is collected.
		Assert.Equal("177/180", Game.Text("ChestStars"));
		Until(() => Game.Save.equipments[3][9] == 1);
		Game.Click("CollectChest");
		Assert.Equal("180/180", Game.Text("ChestStars"));
		Assert.Equal(1f, Engine.FindAny("ChestBar").GetComponent<Image>().fillAmount);
		Game.Wait(2);
		Assert.True(Game.Active("MissionsPage"));
	}

	[Fact]
	public void BackFromLevelTwoHomeRunsChestMissionsGiftRateAndNextLevelInTurn()
	{
		Game.Start();
		// Game.Start leaves the player in level 1; winning it returns Home with level 2's window
		// open.
		PlayHere(3);
		Assert.Equal("Level 2", Game.Text("LevelNumber"));
		Play(2, 3);
		Assert.True(Engine.FindAny("Gift (3)").GetComponent<GiftScript>().isActive);
		Until(() => Game.Save.equipments[0][1] == 1);
		Assert.Equal("5/5", Game.Text("ChestStars"));
		// The order under test is chest, then missions, then gift, then rate prompt, then the next
		// level's window; while the chest waits, the bottom window stays closed.
		Assert.False(Game.Active("BotWindow"));
		Game.Click("CollectChest");
		Game.Wait(2);
		Assert.True(Game.Active("MissionsPage"));
		Assert.Equal("Missions", Text("BotWindow", "Title"));
		Game.Click("CloseBotWindow");
		Game.Wait(2);
		Assert.False(Game.Active("LevelWindow"));
		Game.Click("Level (3)");
		// While the gift is pending, clicking a level does not open its window.
		Assert.False(Game.Active("LevelWindow"));
		Assert.Equal("300", Game.Text("GiftAmount"));
		float coins = Game.Save.coins;
		Game.Click("GiftCollect");
		Engine.FindAny("GiftWindow").GetComponent<WindowReward>().Collect();
		// The flying coins shrink toward the top bar's coin; none grows past its start size.
		float largest = 0;
		for (int i = 0; i < 50; i++)
		{
			Game.Wait(Host.FrameTime);
			// Appending the running maximum carries it across frames and keeps Max from throwing
			// when no coins are active.
			largest = Engine.AllObjects.Where(o => o.activeInHierarchy && o.GetComponent<CoinMoveMenu>() != null).Select(o => o.transform.localScale.x).Append(largest).Max();
		}
		// The lower bound proves that some coins were seen at all, since largest would stay 0 if
		// none were.
		Assert.InRange(largest, 0.1f, 1f);
		Assert.Equal(coins + 300, (float)Game.Save.coins);
		Assert.True(Game.Active("RateWindow"));
		Game.Click("RateYes");
		// Application.LastURL holds the last address the game opened.
		Assert.Equal(Engine.FindAny("Reskiner").GetComponent<Reskiner>().rateWindowLink, Application.LastURL);
		Assert.Equal("Level 3", Game.Text("LevelNumber"));
		Assert.True(Game.Active("LevelWindow"));
	}

	[Fact]
	public void TheGearShopSellsAnUnlockedItemForCoinsAndEquipsIt()
	{
		// Going by these expectations, 3 means equipped, 2 owned, 1 unlocked but not bought, and 0
		// locked. Buying item 2 for 700 takes 1000 coins to 300, equips it (3) and moves the old
		// item 0 to owned (2).
		Game.Home(s => { Game.Stars(s, 3, 3, 3); s.coins = 1000; s.equipments[0][2] = 1; s.equipments[0][4] = 1; });
		Game.Click("GearButton");
		Game.Click("GearItem (2)");
		Assert.Equal("700", Game.Text("GearPrice"));
		Game.Click("GearBuy");
		Assert.Equal(300f, (float)Game.Save.coins);
		Assert.Equal("300", Game.Text("CoinsText"));
		Assert.Equal(new[] { 2, 0, 3, 0, 1 }, Game.Save.equipments[0].Take(5));
		Assert.False(Game.Active("GearBuyPanel"));
		Game.Click("GearItem (4)");
		Game.Click("GearBuy");
		// Item 4 is unlocked, but the 300 coins left are not enough for it.
		Assert.True(Game.Active("NoCoinsWindow"));
		Assert.Equal(300f, (float)Game.Save.coins);
		Assert.Equal(1, Game.Save.equipments[0][4]);
	}

	[Fact]
	public void TheDiamondShopRefusesFullHeartsAndShortDiamondsAndSellsAFullRefill()
	{
		Game.Home(s => Game.Stars(s, 3, 3, 3));
		Flurry.Events.Clear();
		Game.Click("ShopButton");
		Assert.Equal("10", Game.Text("MaxLives"));
		Game.Click("BuyFullHearts");
		Assert.True(Game.Active("FullLivesWindow"));
		Game.Click("FullLivesOk");
		Game.Save.hearts = 4;
		Game.Click("BuyFullHearts");
		Assert.True(Game.Active("NoDiamondsWindow"));
		Assert.Equal(4f, (float)Game.Save.hearts);
		Game.Click("NoDiamondsOk");
		Game.Save.diamonds = 1500;
		// The diamonds drop from 1500 to 500, so a full refill costs 1000.
		Game.Click("BuyFullHearts");
		Assert.Equal(new[] { "10", "500" }, new[] { "LivesText", "DiamondsText" }.Select(Game.Text));
		var buy = Flurry.Events.Single(e => e.Key == "Compras").Value;
		// "4" is the level the player is on, after three won levels.
		Assert.Equal(new[] { "H1", "Home", "4" }, new[] { buy["Producto"], buy["Scene"], buy["Current_Level"] });
	}

	[Fact]
	public void AnInAppPurchasePaysOnlyWhenTheStoreLetsItThrough()
	{
		Game.Home(s => Game.Stars(s, 3, 3, 3));
		Flurry.Events.Clear();
		UnityEngine.Purchasing.UnityPurchasing.Purchases.Clear();
		Game.Click("ShopButton");
		// With no allowance the store declines the purchase, so diamonds stay at 50 and ads stay
		// on.
		Game.Click("BuyDiamonds1000");
		Assert.Equal(50f, (float)Game.Save.diamonds);
		Assert.False(Game.Save.adsOff);
		UnityEngine.Purchasing.UnityPurchasing.AllowNextPurchase();
		Game.Click("BuyDiamonds1000");
		Assert.Equal(new[] { "diamonds_1000", "diamonds_1000" }, UnityEngine.Purchasing.UnityPurchasing.Purchases);
		// 50 + 1000 from the one purchase that was let through.
		Assert.Equal(1050f, (float)Game.Save.diamonds);
		Assert.Equal("1050", Game.Text("DiamondsText"));
		Assert.True(Game.Save.adsOff);
		Assert.Equal(1, Game.Save.purchasesDone);
		Assert.Equal("diamonds_1000", Flurry.Events.Single(e => e.Key == "Purchase").Value["Purchased_item"]);
		Assert.Equal("D1", Flurry.Events.Single(e => e.Key == "Compras").Value["Producto"]);
	}

	[Fact]
	public void AfterAnAllowedPurchaseTheNextStartShowsNoAd()
	{
		string folder = Game.Home(s => Game.Stars(s, 3, 3, 3));
		UnityEngine.Purchasing.UnityPurchasing.AllowNextPurchase();
		Game.Click("ShopButton");
		Game.Click("BuyDiamonds1000");
		// Cleared after the purchase, so only ads shown by the next start are counted.
		GoogleMobileAds.Api.MobileAds.ShownAds.Clear();
		Game.Start(null, f => File.Copy(Path.Combine(folder, "guardado.octo"), Path.Combine(f, "guardado.octo")));
		Assert.Empty(GoogleMobileAds.Api.MobileAds.ShownAds);
	}

	[Fact]
	public void TheBottomWindowShowsTravelsMissionsAndStatistics()
	{
		Game.Home(s => { Game.Stars(s, 3, 2, 1, 0); s.currMission = 3; s.currMissionCounter = 9; s.totalShoots = 20; s.totalGoals = 7; });
		Game.Click("TravelsButton");
		Assert.Equal("Travels", Text("BotWindow", "Title"));
		Assert.True(Game.Active("TravelsPage"));
		// Stars 3 + 2 + 1 + 0 make 6, out of 12 levels × 3 = 36 in the stage; the placeholder is
		// not counted.
		Assert.Equal("6/36", Text("Stage (1)", "Unlocked/Stars"));
		Game.Click("MissionsButton");
		Assert.Equal("Missions", Text("BotWindow", "Title"));
		Assert.False(Game.Active("TravelsPage"));
		Game.Wait(1);
		Assert.Equal(new[] { "5/5", "7/7", "0/9" }, new[] { 2, 3, 4 }.Select(m => Text("Mission (" + m + ")", "Progress")));
		Assert.Equal(new[] { true, false, false }, new[] { 2, 3, 4 }.Select(m => Engine.FindAny("Mission (" + m + ")").transform.Find("Done").gameObject.activeSelf));
		float coins = Game.Save.coins;
		// Claiming moves on to mission 4, resets its counter to 0 and adds 300 coins.
		Game.Click("ClaimMission (3)");
		Game.Wait(1);
		Assert.Equal(new[] { 4, 0 }, new[] { Game.Save.currMission, Game.Save.currMissionCounter });
		Assert.Equal(coins + 300, (float)Game.Save.coins);
		Assert.True(Engine.FindAny("Mission (3)").transform.Find("Done").gameObject.activeSelf);
		Assert.True(Engine.FindAny("ClaimMission (4)").activeInHierarchy && !Engine.FindAny("ClaimMission (4)").GetComponent<Button>().interactable);
		Game.Click("StatisticsButton");
		Assert.Equal("Statistics", Text("BotWindow", "Title"));
		// Seven goals from twenty shots give 35%.
		Assert.Equal(new[] { "20", "7", "35%", "3/30", "3/120" }, new[] { Text("StatShots", "Value"), Text("StatGoals", "Value"), Text("StatGoals", "Percent"), Text("StatMissions", "Value"), Text("StatLevels", "Value") });
		// A second tap on close while the window slides out does not bring it back.
		Game.Click("CloseBotWindow");
		Game.Click("CloseBotWindow");
		Game.Wait(1);
		Assert.False(Game.Active("BotWindow"));
	}

	[Fact]
	public void TheTravelsPageCountsTheLastLevelsStarsAndTheNextStageWaitsForTheFirstCup()
	{
		Game.Home(s => Game.Won(s, 11));
		Game.Click("TravelsButton");
		// Eleven levels at three stars give 33 of 36 stars and no cup, so stage 2 stays locked.
		Assert.Equal(new[] { "0/1", "33/36" }, new[] { "Cups", "Stars" }.Select(t => Text("Stage (1)", "Unlocked/" + t)));
		Assert.False(Button("GoToStage (2)").interactable);
	}

	[Fact]
	public void AStageUnlockedByTwelveLevelsCanBeTravelledTo()
	{
		Game.Home(s => Game.Won(s, 12));
		Game.Click("TravelsButton");
		Assert.False(Button("GoToStage (3)").interactable);
		Game.Click("GoToStage (2)");
		Game.Wait(2);
		Assert.Equal("Home", Game.Scene());
		// currentStage counts from 0, and the new stage's stars list holds only the placeholder.
		Assert.Equal(1, Game.Save.currentStage);
		Assert.Equal(new[] { 3 }, Game.Save.passedLevelsStars[1]);
		Assert.True(Button("Level (1)").interactable);
		Assert.False(Button("Level (2)").interactable);
	}

	[Fact]
	public void TheMenuTogglesMusicAndSoundsThroughTheMixerSnapshots()
	{
		string folder = Game.Home(s => Game.Stars(s, 3, 3, 3));
		Assert.Equal("MusicOnAndSoundsOn", UnityEngine.Audio.AudioMixerSnapshot.Active.name);
		Game.Click("MenuButton");
		Game.Click("SettingsButton");
		Game.Click("MusicToggle");
		Assert.Equal("MusicOffAndSoundsOn", UnityEngine.Audio.AudioMixerSnapshot.Active.name);
		Game.Click("SoundToggle");
		Assert.Equal("MusicOffAndSoundsOff", UnityEngine.Audio.AudioMixerSnapshot.Active.name);
		Game.Click("MusicToggle");
		Assert.Equal("MusicOnAndSoundsOff", UnityEngine.Audio.AudioMixerSnapshot.Active.name);
		// After the three toggles, only sounds are muted, so the flags read [false, true].
		Assert.Equal(new[] { false, true }, Game.Save.audioBools);
		// The choice is saved: the next start plays with it.
		Game.Start(null, f => File.Copy(Path.Combine(folder, "guardado.octo"), Path.Combine(f, "guardado.octo")));
		Assert.Equal("MusicOnAndSoundsOff", UnityEngine.Audio.AudioMixerSnapshot.Active.name);
	}

	[Fact]
	public void ShareAndInviteGoThroughFacebook()
	{
		Game.Home(s => Game.Stars(s, 3, 3, 3));
		Facebook.Unity.FB.Shares.Clear();
		Facebook.Unity.FB.AppEvents.Clear();
		Game.Click("MenuButton");
		Game.Click("ShareButton");
		Game.Click("InviteButton");
		Assert.Equal(new[] { "FeedShare https://apps.example/soccercaps", "AppInvite https://apps.example/soccercaps" }, Facebook.Unity.FB.Shares);
		Assert.Equal(new[] { "App Share", "App Invite" }, Facebook.Unity.FB.AppEvents.Select(e => e.Key));
	}

	[Fact]
	public void PlayGamesSignsInThenReportsThePicture()
	{
		Game.Home(s => Game.Stars(s, 3, 3, 3));
		var heard = new List<string>();
		Action<bool> login = ok => heard.Add("login " + ok);
		Action picture = () => heard.Add("picture");
		GPGSManager.onGPGSLogin += login;
		GPGSManager.onPictureDownloaded += picture;
		try
		{
			Game.Click("MenuButton");
			Game.Click("PlayGamesButton");
			Game.Wait(1);
			// The picture is reported only after the login, and in that order.
			Assert.Equal(new[] { "login True", "picture" }, heard);
			Assert.True(GPGSManager.Instance.IsUserLogged());
			Assert.Equal("Player", GPGSManager.Instance.GetName());
		}
		finally
		{
			GPGSManager.onGPGSLogin -= login;
			GPGSManager.onPictureDownloaded -= picture;
		}
	}

	[Fact]
	public void AnInterstitialShowsOnStartAndTheBannerLiftsTheBottomBarOnce()
	{
		GoogleMobileAds.Api.MobileAds.ShownAds.Clear();
		Game.Home(s => Game.Stars(s, 3, 3, 3));
		// Distinct because the same kind of ad can be shown more than once.
		Assert.Equal(new[] { "banner", "interstitial" }, GoogleMobileAds.Api.MobileAds.ShownAds.Distinct());
		RectTransform bar = Engine.FindAny("BottomBar").GetComponent<RectTransform>();
		Assert.Equal(50f, bar.anchoredPosition.y);
		MacroAdsManager.onBannerShowed();
		// A second banner event leaves the bar where the first one put it.
		Assert.Equal(50f, bar.anchoredPosition.y);

		// After a failed load, an interstitial asked for with a callback is loaded again and shown.
		GoogleMobileAds.Api.MobileAds.NoFill = true;
		MacroAdsManager.Instance.ShowInterstitial();
		GoogleMobileAds.Api.MobileAds.NoFill = false;
		bool called = false;
		MacroAdsManager.Instance.ShowInterstitialWithCallback(() => called = true);
		Game.Wait(1);
		Assert.True(called);
	}

	[Fact]
	public void SharingTheOutfitCapturesTheScreenForAndroidsShareSheetAndRestoresTheShop()
	{
		string folder = Game.Home(s => Game.Stars(s, 3, 3, 3));
		AndroidJavaObject.Calls.Clear();
		Game.Click("GearButton");
		Game.Click("ShareOutfit");
		// While the screen is captured, the shop's items are hidden and the logo is shown.
		Assert.False(Game.Active("GearItems"));
		Assert.True(Game.Active("ShareLogo"));
		Game.Wait(1.5f);
		// The screenshot is written to the save folder that Install created.
		Assert.Equal(Path.Combine(folder, "screenshot.png"), ScreenCapture.LastPath);
		Assert.True(File.Exists(ScreenCapture.LastPath));
		Assert.Contains(AndroidJavaObject.Calls, c => c.Contains("setType(image/png)"));
		Assert.Contains(AndroidJavaObject.Calls, c => c.Contains("startActivity"));
		// After the capture, the shop's controls come back and the logo hides.
		Assert.True(new[] { "GearCategories", "GearItems", "CloseGearShop", "ShareOutfit" }.All(Game.Active));
		Assert.False(Game.Active("ShareLogo"));
	}

	[Fact]
	public void ASpanishSystemGetsSpanishTextsAndOtherLanguagesEnglish()
	{
		string id = Environment.GetEnvironmentVariable("FB_USER_ID");
		// A new numeric id, so this sign-in uses an account of its own; finally puts the old value
		// back.
		Environment.SetEnvironmentVariable("FB_USER_ID", "9" + DateTime.UtcNow.Ticks);
		try
		{
			Game.Home(s => Game.Stars(s, 3, 3, 3), "Spanish");
			Assert.Equal("Lleno", Game.Text("RechargeTime"));
			Game.Click("Level (4)");
			Assert.Equal(new[] { "Círculos", "Nivel 4", "Jugar" }, new[] { Game.Text("ModeTitle"), Game.Text("LevelNumber"), Text("PlayButton", "Label") });
			Game.Click("TravelsButton");
			Assert.Equal("Viajes", Text("BotWindow", "Title"));
			Game.Click("StatisticsButton");
			Assert.Equal("Estadísticas", Text("BotWindow", "Title"));
			Game.Click("FacebookButton");
			Game.Click("FacebookLoginButton");
			// The account is being written, or (database down) the connection failed: in Spanish either way.
			Assert.Contains(Game.Text("ConnectStatusText"), new[] { "Guardando tus datos...", "Error de conexión, inténtalo más tarde" });
		}
		finally
		{
			Environment.SetEnvironmentVariable("FB_USER_ID", id);
		}
		// A language with no texts falls back to English; an unknown key comes back unchanged.
		Assert.Equal("Play", Localization.GetString("French", "Button.Play"));
		Assert.Equal("No.Such.Key", Localization.GetString("Spanish", "No.Such.Key"));
		Assert.Equal("Error de conexión, inténtalo más tarde", Localization.GetString("Spanish", "Loading.Error"));
		// A quoted field keeps the separator inside it, and the separator can be given as a second
		// argument.
		Assert.Equal(new[] { "a", "b, c", "d" }, new CsvRow("a,\"b, c\",d"));
		Assert.Equal(new[] { "a", "b; c", "d" }, new CsvRow("a;\"b; c\";d", ';'));
	}
}
