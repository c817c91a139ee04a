// The level scene's jobs (reading the level, scoring, kicks, timer, continue offer, results, roulette,
// goal-spot wall, net, tutorial, gear skins, map line, fireball video) and the rules they rest on.
using System;
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// End-to-end checks of the level scene, driven through the Game helper: each test opens a level
/// (from the home map, or level 1 for a new player), taps buttons, kicks, waits simulated seconds,
/// then reads texts, active objects, static LevelManager fields and the save. Level, PlayLevel1 and
/// Spin build the usual start states and the roulette stop angle. Several tests change static game
/// state and ad switches (multipliers, video watch-to-end, no-fill), and Dispose restores them
/// after every test so the next test starts the same way. The constructor makes script exceptions
/// fail the test.
/// </summary>
public class LevelTests : IDisposable
{
	/// <summary>Level n, the levels before it won at three stars (then the save edited), chosen on the map and played from its window.</summary>
	static void Level(int n, Action<DataSaver> edit = null)
	{
		// Winning levels 1 to n-1 first opens level n on the map; the edit runs after that on the
		// same save, so it can override what Won wrote.
		Game.Home(s => { Game.Won(s, n - 1); edit?.Invoke(s); });
		Game.Click("Level (" + n + ")");
		Game.Click("PlayButton");
		// Two seconds cover the move into the Level1 scene, which every later assertion expects to
		// be loaded.
		Game.Wait(2);
	}

	/// <summary>
	/// Xunit builds a new instance per test, so every test runs with script exceptions thrown
	/// instead of logged.
	/// </summary>
	public LevelTests() { Engine.ThrowScriptExceptions = true; }

	public void Dispose()
	{
		// Each of these statics outlives the scene, so without this reset a multiplier or ad
		// switch set in one test would change the scores or rewards of the next.
		Engine.ThrowScriptExceptions = false;
		circleScript.multiplicator = 0;
		LevelManager.multiplicador = 1;
		RewardBasedVideoAd.WatchToEnd = true;
		MobileAds.NoFill = false;
	}

	/// <summary>
	/// Returns the first active component of that type, or null when none is loaded, which the
	/// tutorial test relies on.
	/// </summary>
	static T Find<T>() where T : Component { return UnityEngine.Object.FindObjectOfType<T>(); }

	/// <summary>Level 1 of a new player, played to `goals` debug goals of 100 and out of shots.</summary>
	static void PlayLevel1(int goals, float wait = 3)
	{
		Game.Start();
		for (int i = 0; i < goals; i++)
			Game.Click("Goal");
		// Five kicks use up a new player's level 1 shots, so the level ends with whatever the
		// debug goals scored.
		Game.Kick(5);
		Game.Wait(wait);
	}

	static RouletteScript Spin(RouletteScript roulette, float angle)
	{
		// The coroutine decides the prize from this angle; the tests read rew right after the
		// call, without waiting.
		roulette.Girador.transform.localEulerAngles = new Vector3(0, 0, angle);
		roulette.StartCoroutine(roulette.Spinning(0, 0.01f));
		return roulette;
	}

	[Fact]
	public void LevelWindowSetsTheLevelsRules()
	{
		Game.Home(s => Game.Won(s, 3));
		Game.Click("Level (4)");
		// Requirements and cost are read from the window before playing and later compared to the
		// values LevelManager loads, so both must come from the same level data.
		int[] shown = new[] { "BronzeReq", "SilverReq", "GoldReq", "Cost" }.Select(n => int.Parse(Game.Text(n))).ToArray();
		Assert.Equal(new[] { "70", "140", "280" }, new[] { "BronzeReward", "SilverReward", "GoldReward" }.Select(Game.Text));
		Game.Click("PlayButton");
		Game.Wait(2);

		Assert.Equal("Level1", Game.Scene());
		var manager = Find<LevelManager>();
		Assert.Equal(4, LevelManager.LevelInt);
		Assert.Equal(10, LevelManager.currShoots);
		Assert.False(LevelManager.Timer);
		Assert.Equal(LevelManager.GameMode.Circles, LevelManager.LevelGameMode);
		// Bronze, silver and gold thresholds must be positive and strictly rising.
		Assert.True(shown[0] > 0 && shown[0] < shown[1] && shown[1] < shown[2]);
		Assert.Equal(shown, new[] { manager.Req1, manager.Req2, manager.Req3, manager.cost });
		Assert.Equal(new[] { 70, 140, 280 }, new[] { manager.Rew1, manager.Rew2, manager.Rew3 });
		Assert.Equal("10", Game.Text("ShotsText"));
	}

	[Fact]
	public void DebugPanelCyclesPointsAndScoresGoals()
	{
		Game.Start();
		Assert.Equal("100", Game.Text("DebugScore"));
		var seen = new List<string>();
		// Add steps 100 to 0, 25, 50, 100 and wraps; Remove steps back 50, 25, 0, then wraps from
		// 0 to 100, giving the nine texts below.
		foreach (string button in new[] { "AddPoints", "AddPoints", "AddPoints", "AddPoints", "RemovePoints", "RemovePoints", "RemovePoints", "RemovePoints", "RemovePoints" })
		{
			Game.Click(button);
			seen.Add(Game.Text("DebugScore"));
		}
		Assert.Equal(new[] { "0", "25", "50", "100", "50", "25", "0", "100", "50" }, seen);

		// With the level multiplier at 2 and a circle multiplier of 1, one debug goal of 100
		// becomes 200, and the goal's entry in lastGoalPoints is 2.
		LevelManager.multiplicador = 2;
		circleScript.multiplicator = 1;
		Game.Click("Goal");
		Assert.Equal(200, LevelManager.totalGoals);
		Assert.Equal(10, Game.Save.lastGoalPoints.Count);
		Assert.Equal(2, Game.Save.lastGoalPoints.Last());
		Assert.Equal("200", Game.Text("ScoreText"));
	}

	[Fact]
	public void KicksSpendShotsAndSuperShotsUntilTheLevelEnds()
	{
		Level(4);
		DataSaver save = Game.Save;
		int shots = save.totalShoots;
		// A normal kick spends one level shot and counts toward the lifetime total, but leaves the
		// five super shots alone.
		Game.Kick();
		Assert.Equal(9, LevelManager.currShoots);
		Assert.Equal(shots + 1, save.totalShoots);
		Assert.Equal(5f, (float)save.superShots);

		Game.Click("SuperShotButton");
		Assert.True(Game.Active("SuperShotEffect"));
		// A kick after arming the super shot spends one super shot and turns the effect off again.
		Game.Kick();
		Assert.Equal(4f, (float)save.superShots);
		Assert.Equal("4", Game.Text("SuperShotCount"));
		Assert.False(Game.Active("SuperShotEffect"));

		// The eight kicks use the last shots; the two after gameDone must neither count nor drive
		// currShoots below zero.
		Game.Kick(8);
		Assert.True(LevelManager.gameDone);
		Game.Kick(2);
		Assert.Equal(shots + 10, save.totalShoots);
		Assert.Equal(0, LevelManager.currShoots);
		Game.Wait(2.5f);
		Assert.True(Game.Active("ContinueWindow"));
	}

	[Fact]
	public void TimerLevelCountsDownEndsAndContinuesForFifteenSeconds()
	{
		Level(5);
		Assert.True(LevelManager.Timer);
		// On timer levels currShoots holds the seconds left, so 30 drops by about one per second.
		Assert.InRange(LevelManager.currShoots, 29, 30);
		Game.Wait(10);
		Assert.InRange(LevelManager.currShoots, 19, 20);
		Game.Wait(21);
		Assert.True(LevelManager.gameDone);
		Game.Wait(2.5f);
		Assert.True(Game.Active("ContinueWindow"));
		// The timer continue offers 15 more seconds for 15 diamonds; 35 left after paying means
		// the save started with 50.
		Assert.Equal("+15", Game.Text("RewText"));
		Assert.Equal("15", Game.Text("CostText"));

		Game.Click("YesButton");
		Assert.Equal(35f, (float)Game.Save.diamonds);
		Assert.False(LevelManager.gameDone);
		Assert.False(Game.Active("ContinueWindow"));
		Game.Wait(5);
		// About 15 seconds were added and 5 have run, leaving 9 to 11.
		Assert.InRange(LevelManager.currShoots, 9, 11);
	}

	[Fact]
	public void ContinueOfferPaysDiamondsOpensTheShopOrLosesTheLevelThatTheTutorialFollowsWithLevel2()
	{
		PlayLevel1(0);
		Assert.True(Game.Active("ContinueWindow"));
		Assert.Equal("+3", Game.Text("RewText"));
		Assert.Equal("2", Game.Text("CostText"));
		Game.Click("YesButton");
		// The first level 1 continue costs 2 of the 50 diamonds and gives 3 shots; the next offer
		// then costs 4.
		Assert.Equal(48f, (float)Game.Save.diamonds);
		Assert.Equal(3, LevelManager.currShoots);
		Assert.Equal("4", Game.Text("CostText"));
		Assert.False(Game.Active("ContinueWindow"));

		Game.Kick(3);
		Game.Wait(3);
		Assert.True(Game.Active("ContinueWindow"));
		// With 3 diamonds the 4-diamond offer can't be paid, so Yes plays the mini-shop animation,
		// keeps the window open and takes nothing.
		Game.Save.diamonds = 3;
		Game.Click("YesButton");
		Assert.Contains("MiniShopIn", Engine.FindAny("ContinueWindow").GetComponent<Animation>().Played);
		Assert.True(Game.Active("ContinueWindow"));
		Assert.Equal(3f, (float)Game.Save.diamonds);

		Game.Click("NoButton");
		Assert.True(Game.Active("Results"));
		Assert.Equal("Level Failed", Game.Text("LevelCompleted"));
		Game.Wait(3);
		Game.Click("HomeButton");
		Game.Wait(2);
		// After the loss and the trip home the save holds 9 hearts.
		Assert.Equal(9f, (float)Game.Save.hearts);
		Assert.Equal("Home", Game.Scene());

		// The lost level 1 stays in the list with 0 stars, so the tutorial opens level 2, whose win is kept.
		Game.Wait(6);
		Assert.Equal("Level 2", Game.Text("LevelNumber"));
		Game.Click("PlayButton");
		Game.Wait(1);
		HomeTests.PlayHere(3);
		// Level 1 keeps 3 stars from this replay, level 2 its lost 0 and level 3 the win just
		// played.
		Assert.Equal(new[] { 3, 0, 3 }, Game.Save.passedLevelsStars[0]);
		Assert.True(Host.Click("Level (3)"));
	}

	[Fact]
	public void ResultsFillTheStarBarPayChestsDoubleAndReplay()
	{
		PlayLevel1(2, 9);
		// Two goals of 100 fill half the star bar and pay 165 coins; X2 doubles the shown total to
		// 330.
		Assert.Equal(0.5f, Engine.FindAny("StarBar").GetComponent<Image>().fillAmount, 2);
		Assert.Equal("165", Game.Text("TotalCoins"));
		Assert.False(Game.Active("Roulette") && Game.Active("RouletteButtons"));
		Game.Click("X2Button");
		Game.Wait(1.5f);
		Assert.Equal("330", Game.Text("TotalCoins"));

		Game.Click("ReplayButton");
		Game.Wait(4);
		// Replay still banks the doubled coins and the 2 stars before restarting level 1 with 5
		// shots.
		Assert.Equal(330f, (float)Game.Save.coins);
		Assert.Equal(2, Game.Save.passedLevelsStars[0][1]);
		Assert.Equal("Level1", Game.Scene());
		Assert.Equal(5, LevelManager.currShoots);
		Assert.False(Game.Active("Results"));
	}

	[Fact]
	public void CollectCreditsTheWholeAmountShown()
	{
		PlayLevel1(2, 9);
		Game.Click("CollectButton");
		Game.Wait(5);
		// Collect moves all 165 shown coins into the balance shown at home.
		Assert.Equal("165", Game.Text("CoinsText"));
	}

	[Theory]
	[InlineData(14)] // a share of 1.4 pays 1 a coin: ten coins leave 4 for the eleventh
	[InlineData(16)] // a share of 1.6 pays 2 a coin: the balance is spent by the eighth
	public void CollectOfASmallRewardPaysItAllAndLeavesOnce(int reward)
	{
		Game.Start();
		Find<LevelManager>().Rew1 = reward;
		Game.Click("Goal");
		Game.Kick(5);
		Game.Wait(6);
		Assert.Equal(reward.ToString(), Game.Text("TotalCoins"));
		int homes = 0;
		UnityAction<Scene, LoadSceneMode> count = (scene, mode) => homes++;
		SceneManager.sceneLoaded += count;
		Game.Click("CollectButton");
		Game.Wait(6);
		SceneManager.sceneLoaded -= count;
		Assert.Equal("Home", Game.Scene());
		// The scene-load counter proves Collect loads Home exactly once, even when its coin steps
		// leave a remainder or end early.
		Assert.Equal(1, homes);
		Assert.Equal((float)reward, (float)Game.Save.coins);
	}

	[Fact]
	public void CircleHitMultipliesOnlyItsKicksGoal()
	{
		Level(4);
		Game.Kick();
		// Sending the trigger by hand marks the first kick as a circle hit.
		Find<circleScript>().gameObject.SendMessage("OnTriggerEnter", Engine.FindAny("Ball").GetComponent<Collider>());
		Game.Click("Goal");
		Game.Kick();
		Game.Click("Goal");
		Game.Wait(0.1f);
		// Two debug goals of 100 add to 300, so only the first, circle-hit goal was raised.
		Assert.Equal("300", Game.Text("ScoreText"));
	}

	[Fact]
	public void ThreeStarsSpinTheRouletteWhoseVideosRespinAndDouble()
	{
		PlayLevel1(3, 12);
		var roulette = Find<RouletteScript>();
		Assert.Contains("RouletteIn", roulette.GetComponent<Animation>().Played);
		Assert.True(Game.Active("RouletteButtons"));
		// Three stars open the roulette with a prize already chosen from 1 to 4.
		Assert.InRange(roulette.rew, 1, 4);
		MobileAds.ShownAds.Clear();

		Spin(roulette, 270);
		Game.Click("RespinOrX2");
		Game.Click("RespinVideo");
		Game.Wait(1);
		// The respin video shows one rewarded ad, hides the panel and buttons while the wheel
		// turns again, and the wheel ends away from 270.
		Assert.Equal(new[] { "rewarded" }, MobileAds.ShownAds);
		Assert.False(Game.Active("RespinPanel"));
		Assert.False(Game.Active("RouletteButtons"));
		Game.Wait(3);
		Assert.True(Game.Active("RouletteButtons"));
		Assert.NotEqual(270f, roulette.Girador.transform.localEulerAngles.z, 1);

		Spin(roulette, 180);
		Game.Click("RespinOrX2");
		Game.Click("X2Video");
		Game.Wait(1.5f);
		// 180 lands on prize 3; the X2 video shows its two amounts as 2 and 4.
		Assert.Equal(new[] { "2", "4" }, new[] { Game.Text("SmallReward"), Game.Text("BigReward") });
		Game.Click("RouletteCollect");
		Game.Wait(3);
		Assert.Equal(54f, (float)Game.Save.diamonds);

		Game.Click("X2Button");
		Game.Wait(1.5f);
		Game.Click("CollectButton");
		Game.Wait(5);
		Assert.Equal("Home", Game.Scene());
		// After the doubled coins are collected, the home balance is 770.
		Assert.Equal(770f, (float)Game.Save.coins);
	}

	[Fact]
	public void RouletteQuadrantsDecideThePrize()
	{
		PlayLevel1(3, 12);
		var roulette = Find<RouletteScript>();
		// Each 90-degree sector is centred on a multiple of 90: 315 to 45 gives 1, 45 to 135 gives
		// 4, 135 to 225 gives 3, 225 to 315 gives 2, and -10 counts as 350, so it gives 1.
		var cases = new[] { (0f, 1), (44.5f, 1), (45.5f, 4), (134.5f, 4), (135.5f, 3), (224.5f, 3), (225.5f, 2), (314.5f, 2), (315.5f, 1), (-10f, 1) };
		foreach (var (angle, rew) in cases)
		{
			Spin(roulette, angle);
			Assert.True(rew == roulette.rew, angle + " gave " + roulette.rew);
			// Prizes 1 and 3 can be collected and show the first icon; 2 and 4 only offer Close.
			bool prize = rew == 1 || rew == 3;
			Assert.Equal(prize ? "Collect" : "Close", roulette.BigText.text);
			Assert.Equal(prize, roulette.icons[0].activeSelf);
		}
	}

	[Fact]
	public void GoalSpotLevelBuildsAFixedWallWithTwoGaps()
	{
		Level(5);
		Game.Wait(1);
		var spot = Find<GoalSpotMode>();
		var boxes = spot.transform.Cast<Transform>().ToList();
		bool sameGap = spot.toDestroyA == spot.toDestroyB && spot.toDestroyLineaA == spot.toDestroyLineaB;
		// Removing the two gap boxes leaves 22; when both gaps name the same box, only one is
		// removed and 23 remain.
		Assert.Equal(sameGap ? 23 : 22, boxes.Count);
		Assert.All(boxes, b =>
		{
			Assert.Null(b.GetComponent<Rigidbody>());
			Assert.Equal("Net", b.gameObject.tag);
			Assert.True(b.GetComponent<BoxScript>().GroundObject);
		});
		// A box in column c and row r sits at x = (c - 4) * 0.8, y = 0.4 + 0.8 * r, z = 19, so the
		// first gap's slot must be empty.
		var gap = new Vector3((spot.toDestroyA - 4) * 0.8f, 0.4f + 0.8f * spot.toDestroyLineaA, 19);
		Assert.DoesNotContain(boxes, b => Vector3.Distance(b.position, gap) < 0.1f);
		// Three distinct heights mean the wall is three rows high.
		Assert.Equal(3, boxes.Select(b => Mathf.RoundToInt(b.position.y * 10)).Distinct().Count());
		Assert.False(Game.Active("GoalKeeper"));
	}

	[Fact]
	public void GoalRaisesTheNetWallsAndTheNetSlowsTheBall()
	{
		Game.Start();
		var ball = Engine.FindAny("Ball");
		var col = ball.GetComponent<Collider>();
		var body = ball.GetComponent<Rigidbody>();
		Find<GoalDetection>().gameObject.SendMessage("OnTriggerEnter", col);
		Assert.All(new[] { "Top", "Back", "Left", "Right" }, side => Assert.True(Game.Active("NetWall" + side)));

		Engine.FindAny("Net").GetComponent<Rigidbody>().velocity = new Vector3(1, 2, 3);
		var back = Engine.FindAny("NetBack");
		body.velocity = new Vector3(4, 6, 20);
		back.SendMessage("OnTriggerEnter", col);
		// Entering the back net halves the ball's velocity.
		Assert.Equal(new Vector3(2, 3, 10), body.velocity);
		Assert.True(Game.Active("GhostBack"));
		back.SendMessage("OnTriggerStay", col);
		// Staying sets z to 3, the Net body's z; leaving divides each part by 3.
		Assert.Equal(new Vector3(2, 3, 3), body.velocity);
		back.SendMessage("OnTriggerExit", col);
		Assert.Equal(new Vector3(2 / 3f, 1, 1), body.velocity);
		Assert.False(Game.Active("GhostBack"));

		// The side nets set x to the Net body's 1 and halve z, and the top net sets y to its 2;
		// each starts from the same ball velocity.
		var expected = new Dictionary<string, Vector3> { ["Left"] = new Vector3(1, 6, 10), ["Right"] = new Vector3(1, 6, 10), ["Top"] = new Vector3(4, 2, 20) };
		foreach (var side in expected)
		{
			body.velocity = new Vector3(4, 6, 20);
			Engine.FindAny("Net" + side.Key).SendMessage("OnTriggerStay", col);
			Assert.Equal(side.Value, body.velocity);
		}
	}

	[Theory]
	[InlineData(1, "TutSwipe", false, false)]
	[InlineData(2, "TutKeeper", true, false)]
	[InlineData(3, "TutSuperShot", true, true)]
	[InlineData(4, null, true, true)]
	public void FirstLevelsPlayTheirTutorialPhase(int level, string animation, bool keeper, bool superShot)
	{
		if (level == 1)
			Game.Start();
		else
			Level(level);
		var tutorial = Find<TutorialScript>();
		Assert.Equal(animation != null, tutorial != null);
		if (tutorial != null)
		{
			// Levels 1 to 3 run tutorial phases 0 to 2, each ending on its own animation; level 4
			// has no tutorial object.
			Assert.Equal(level - 1, tutorial.currPhase);
			Assert.Equal(animation, tutorial.GetComponent<Animation>().Played.Last());
		}
		// The keeper joins from level 2, and the super shot button and fireball offer from level
		// 3.
		Assert.Equal(keeper, Game.Active("GoalKeeper"));
		Assert.Equal(superShot, Game.Active("SuperShotButton"));
		Assert.Equal(superShot, Game.Active("FireballOffer"));
		Assert.True(Game.Active("StandLeft"));
	}

	[Fact]
	public void PlayerWearsTheEquippedGear()
	{
		Level(4, save =>
		{
			foreach (var (type, item) in new[] { (0, 2), (3, 5), (4, 6) })
			{
				// Each gear type's item 0 is set to 2 and the chosen item to 3, so the chosen item
				// is the one worn.
				save.equipments[type][0] = 2;
				save.equipments[type][item] = 3;
			}
		});
		var skin = Find<PlayerSkinMaterial>();
		Assert.Same(skin.Texturez[2], skin.Materialz[0].mainTexture);
		// No body gear is equipped, so the second material keeps the first texture.
		Assert.Same(skin.Texturez[0], skin.Materialz[1].mainTexture);
		Assert.Same(skin.BallTexturez[5], skin.Materialz[3].mainTexture);
		Assert.Equal(6, PlayerSkinMaterial.trailnumber);
	}

	[Fact]
	public void MapLineJoinsEveryLevel()
	{
		Game.Home(s => Game.Won(s, 3));
		var line = Engine.FindAny("LevelLine").GetComponent<LineRenderer>();
		// The line has 120 points, and point i sits on the button for level i + 1.
		Assert.Equal(120, line.positionCount);
		for (int i = 0; i < 120; i++)
			Assert.Equal(Engine.FindAny("Level (" + (i + 1) + ")").transform.position, line.GetPosition(i));
	}

	[Fact]
	public void FireballVideoGivesASuperShotOnlyWhenWatched()
	{
		Level(4);
		MobileAds.ShownAds.Clear();
		Game.Click("FireballVideo");
		Game.Wait(0.5f);
		Assert.Equal(6f, (float)Game.Save.superShots);
		Assert.Equal("6", Game.Text("SuperShotCount"));
		// A watched video adds a super shot, from 5 to 6, and arms it for the next kick.
		Assert.True(Find<Shoot>().superShoot);

		RewardBasedVideoAd.WatchToEnd = false;
		MobileAds.NoFill = true;
		Game.Wait(1);
		Game.Click("FireballVideo");
		Game.Wait(1);
		// With no fill and the video cut short, the tap still shows an ad but pays nothing.
		Assert.Equal(new[] { "rewarded", "rewarded" }, MobileAds.ShownAds);
		Assert.Equal(6f, (float)Game.Save.superShots);

		// No video could load for that tap; once one can, the next tap shows it.
		Game.Click("FireballVideo");
		// This tap shows no ad, since none loaded; the count of shown ads stays at two.
		Game.Wait(1);
		MobileAds.NoFill = false;
		RewardBasedVideoAd.WatchToEnd = true;
		Game.Click("FireballVideo");
		Game.Wait(1);
		Assert.Equal(new[] { "rewarded", "rewarded", "rewarded" }, MobileAds.ShownAds);
		// Once fill returns, the next tap shows the third ad and pays the seventh super shot.
		Assert.Equal(7f, (float)Game.Save.superShots);
	}

	[Theory]
	[InlineData(39, 351)]
	[InlineData(45, 450)]
	[InlineData(100, 990)]
	public void ContinueCostGrowsWithTheLevel(int level, int cost)
	{
		Game.Start();
		Game.Kick(5);
		// Changing LevelInt after the kicks, before the offer opens, makes the offer price that
		// level: 351 at level 39, 450 at 45, 990 at 100.
		LevelManager.LevelInt = level;
		Game.Wait(3);
		Assert.Equal(cost.ToString(), Game.Text("CostText"));
	}

	[Theory]
	[InlineData(12, 1, "7/10", 0.7f)]
	[InlineData(3330, 35, "180/180", 1f)]
	public void ChestWalksItemsInOrderAndShowsAFullBarWhenAllAreEarned(int stars, int item, string text, float fill)
	{
		// With these star totals, 12 points at item 1 with 7 of 10, and 3330 at item 35 with a
		// full 180 of 180 bar.
		Game.Home(save => { Game.Won(save, 1); save.savedAllStars = stars; });
		var chest = Find<ChestRewardController>();
		Assert.Equal(item, chest.currItem);
		Assert.Equal(text, Game.Text("ChestStars"));
		Assert.Equal(fill, chest.starsBar.fillAmount, 3);
		// The home start sequence must still be at its first phase.
		Assert.Equal(0, Find<HomeStartActionController>().phase);
	}
}
