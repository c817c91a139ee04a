// Facebook sign-in with the cloud save on MariaDB (run `bash db/setup.sh` first): new account, known
// account and its conflict, writes while signed in, an unreachable database, friends.
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using MySqlConnector;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives Facebook sign-in and the cloud save through the game's own buttons, then checks two
/// things: the DataBaseManager events and the rows left in the database. Each test object makes a
/// new Facebook id and puts it in FB_USER_ID, so every sign-in creates or finds an account that
/// belongs to that test alone. SignIn hooks Record before it clicks, so events gets one entry per
/// database step. Row and Sql read back what the game wrote for the same id. Conflict sets up two
/// saves that differ, and the conflict tests resolve them one way or the other. Dispose restores
/// the previous id and friends list, unhooks Record and switches ThrowScriptExceptions off again.
/// </summary>
public class CloudTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for every test, so each test gets its own "test" plus 32 hex
	/// digits, an account that no earlier run has stored.
	/// </summary>
	readonly string fbId = "test" + Guid.NewGuid().ToString("N");
	readonly List<string> events = new List<string>();
	/// <summary>
	/// Field initializers run before the constructor body, so this still holds the value from
	/// before the constructor overwrites FB_USER_ID; Dispose puts it back.
	/// </summary>
	readonly string userBefore = Environment.GetEnvironmentVariable("FB_USER_ID");
	readonly List<KeyValuePair<string, string>> friendsBefore = FB.Friends;

	public CloudTests()
	{
		Environment.SetEnvironmentVariable("FB_USER_ID", fbId);
		Engine.ThrowScriptExceptions = true;
	}

	public void Dispose()
	{
		DataBaseManager.onDBEvent -= Record;
		Engine.ThrowScriptExceptions = false;
		Environment.SetEnvironmentVariable("FB_USER_ID", userBefore);
		FB.Friends = friendsBefore;
	}

	void Record(DataBaseManager.TypeOfRequest request, bool success)
	{
		// Each entry reads "REQUEST success status", for example "SET_ID True Saving your
		// data...". The status is the text shown when the event fires. If ConnectStatusText is
		// missing, the ?. gives null and the entry just ends in a space.
		events.Add(request + " " + success + " " + Engine.FindAny("ConnectStatusText")?.GetComponent<UnityEngine.UI.Text>().text);
	}

	/// <summary>Signs in from the menu, recording each database step after the scene's panel has shown it.</summary>
	void SignIn()
	{
		// Removing before adding keeps a second SignIn in the same test from recording every event
		// twice; removing a handler that was never added does nothing.
		DataBaseManager.onDBEvent -= Record;
		DataBaseManager.onDBEvent += Record;
		Game.Click("MenuButton");
		Game.Click("FacebookButton");
		Game.Click("FacebookLoginButton");
		Game.Wait(2);
	}

	/// <summary>Runs a command on this test's user (@fb), on the database the Home scene's settings reach.</summary>
	T Sql<T>(string text, Func<MySqlCommand, T> run)
	{
		// An unset or empty variable falls back to "localhost" for DB_HOST and to "football" for
		// the user, password and database name.
		string Setting(string name) => Environment.GetEnvironmentVariable(name) is string v && v != "" ? v : name == "DB_HOST" ? "localhost" : "football";
		var builder = new MySqlConnectionStringBuilder { Server = Setting("DB_HOST"), UserID = Setting("DB_USER"), Password = Setting("DB_PASSWORD"), Database = Setting("DB_NAME") };
		using var connection = new MySqlConnection(builder.ConnectionString);
		connection.Open();
		using var command = new MySqlCommand(text, connection);
		command.Parameters.AddWithValue("@fb", fbId);
		return run(command);
	}

	/// <summary>The stored user row (column → value) and its first world's stars.</summary>
	Dictionary<string, object> Row()
	{
		// The LEFT JOIN keeps the user row even when there is no world-0 levels row. If no user
		// matches @fb, Row returns null, which the unreachable-database test relies on.
		return Sql("SELECT u.*, l.stars FROM users u LEFT JOIN levels l ON l.user_id = u.id AND l.world = 0 WHERE u.facebook_id = @fb", command =>
		{
			using var reader = command.ExecuteReader();
			if (!reader.Read())
				return null;
			// Keys are the column names and values are whatever the reader returns, so the tests
			// compare them with boxed numbers and strings.
			return Enumerable.Range(0, reader.FieldCount).ToDictionary(reader.GetName, reader.GetValue);
		});
	}

	static string Stars(int count, int last = 3)
	{
		// Builds the stars text as the game stores it: count quoted digits, each "3" except the
		// last, which is last. For example, Stars(4) gives ["3","3","3","3"] and Stars(5, 2) gives
		// ["3","3","3","3","2"].
		return "[" + string.Join(",", Enumerable.Range(0, count).Select(i => "\"" + (i == count - 1 ? last : 3) + "\"")) + "]";
	}

	/// <summary>An account made from one save (signed in there), then a sign-in from another fresh save that differs.</summary>
	void Conflict()
	{
		Game.Home(save =>
		{
			Game.Won(save, 3);
			save.coins = 1234; save.diamonds = 77; save.hearts = 6;
			save.equipments[0][0] = 2; save.equipments[0][1] = 3;
			save.currMission = 4; save.currMissionCounter = 2; save.skillLevel = 3; save.totalShoots = 41;
		});
		SignIn();
		// A second fresh install with five levels won and 99 coins, so the next sign-in finds the
		// account holding different progress.
		Game.Home(save => { Game.Won(save, 5); save.coins = 99; });
		// Clearing here leaves only the second sign-in's download steps in events.
		events.Clear();
		SignIn();
		Assert.True(Game.Active("ConflictWindow"));
		Game.Click("CompareButton");
	}

	[Fact]
	public void NewAccountUploadsTheSaveStepByStepAndGivesTheGiftOnce()
	{
		Game.Home(save => { Game.Won(save, 3); save.coins = 1234; save.totalShoots = 41; });
		var logins = new List<bool>();
		FacebookManager.FacebookLoginEvent login = logins.Add;
		FacebookManager.OnFacebookLogin += login;
		try
		{
			SignIn();
			// GET_ID fails for an id the database does not know yet, and that failure starts the
			// uploads. Each entry's status is already the next step's message.
			Assert.Equal(new[]
			{
				"GET_ID False Creating your account...", "SET_ID True Saving your data...",
				"SET_USERDATA True Saving your equipment...", "SET_EQUIPMENT True Saving your levels...",
				"SET_LEVELS True Saving your missions...", "SET_MISSION True Saving your skill...",
				"SET_SKILL True Saving your statistics...", "SET_STATS True Saving your progress...",
				"SET_MAXPROGRESS True Saving your progress...",
			}, events);
			var row = Row();
			// Diamonds 50, hearts 10 and super shots 5 are the new player's starting wallet.
			// max_level 4 follows from three levels won.
			Assert.Equal(new object[] { 1234, 50, 10, 5, 41, 4 }, new[] { "coins", "diamonds", "hearts", "super_shots", "total_shoots", "max_level" }.Select(c => row[c]));
			Assert.Equal(Stars(4), row["stars"]);
			Assert.StartsWith("[[\"3\",\"0\"", (string)row["equipment"]);
			Assert.Equal("Player", FacebookManager.Instance.GetFBName());

			Game.Click("FacebookGiftCollect");
			Game.Wait(1);
			// Host.Click returns false instead of asserting, so this shows the gift cannot be
			// collected a second time; super shots stay at 5 + 5 = 10.
			Assert.False(Host.Click("FacebookGiftCollect"));
			Assert.Equal(10f, (float)Game.Save.superShots);
			Assert.Equal(10, Row()["super_shots"]);

			FacebookManager.Instance.FBLogOut();
			Assert.Equal(new[] { true, false }, logins);
			Assert.False(FacebookManager.Instance.IsUserLogged());
		}
		finally
		{
			// OnFacebookLogin is static, so the handler is removed even if an assertion failed,
			// otherwise later tests would keep feeding this list.
			FacebookManager.OnFacebookLogin -= login;
		}
	}

	[Fact]
	public void KnownAccountDownloadsTheCloudAndKeepsItOnRequest()
	{
		Conflict();
		// A known id makes GET_ID succeed, and each part is then downloaded instead of uploaded.
		Assert.Equal(new[] { "GET_ID", "GET_USERDATA", "GET_EQUIPMENT", "GET_LEVELS", "GET_MISSION", "GET_SKILL", "GET_STATS", "GET_MAXPROGRESS" },
			events.Select(e => e.Split(' ')[0]));
		Assert.All(events, e => Assert.Contains(" True ", e));
		Assert.EndsWith("All loaded", events.Last());
		// The compare panel shows the cloud's 1234 coins, not the local save's 99.
		Assert.Equal("1234", Engine.FindAny("CloudProgress").transform.Find("Coins").GetComponent<UnityEngine.UI.Text>().text);

		Game.Click("KeepCloud");
		Game.Click("ConfirmYes");
		Game.Wait(2);
		DataSaver save = Game.Save;
		Assert.Equal(new[] { 1234f, 77f, 6f }, new[] { (float)save.coins, (float)save.diamonds, (float)save.hearts });
		Assert.Equal(new[] { 3, 3, 3, 3 }, save.passedLevelsStars[0]);
		Assert.Equal(new[] { 2, 3 }, save.equipments[0].Take(2));
		Assert.Equal(new[] { 4, 2, 3, 41 }, new[] { save.currMission, save.currMissionCounter, save.skillLevel, save.totalShoots });
		Assert.Equal("1234", Game.Text("CoinsText"));
		Game.Click("StatisticsButton");
		Assert.Equal("3/30", HomeTests.Text("StatMissions", "Value"));
		// Level 4 is playable only because the cloud's three won levels replaced the local five;
		// the ball shows the level started.
		Game.Click("Level (4)");
		Game.Click("PlayButton");
		Game.Wait(2);
		Assert.True(Game.Active("Ball"));
	}

	[Fact]
	public void FreshSaveEqualToTheCloudSignsInWithoutConflict()
	{
		// The first round creates the account; the second round plays the same two levels from a
		// fresh install, so the local save matches the cloud.
		for (int i = 0; i < 2; i++)
		{
			Game.Start();
			HomeTests.PlayHere(2);
			Game.Click("PlayButton");
			Game.Wait(1);
			HomeTests.PlayHere(2);
			SignIn();
		}
		Assert.Contains("GET_MAXPROGRESS True All loaded", events);
		Assert.False(Game.Active("ConflictWindow"));
	}

	[Fact]
	public void KeepingTheLocalSaveWritesItToTheCloud()
	{
		Conflict();
		// Exactly one full upload is expected when the local save is kept.
		int forwarded = 0;
		Action count = () => forwarded++;
		DataBaseManager.onFullForwardUpdate += count;
		try
		{
			Game.Click("KeepLocal");
			Game.Click("ConfirmYes");
			Game.Wait(2);
		}
		finally
		{
			DataBaseManager.onFullForwardUpdate -= count;
		}
		Assert.Equal(1, forwarded);
		var row = Row();
		// The cloud now holds the local save's values: 99 coins, no shots counted, and max_level 6
		// for five levels won.
		Assert.Equal(new object[] { 99, 50, 10, 0, 6 }, new[] { "coins", "diamonds", "hearts", "total_shoots", "max_level" }.Select(c => row[c]));
		Assert.Equal(Stars(6), row["stars"]);
		Assert.Equal(99f, (float)Game.Save.coins);
		Assert.False(Game.Active("FacebookLoadingPanel"));
		Assert.False(Game.Active("ComparePanel"));
	}

	[Fact]
	public void PurchasesAndFinishedLevelsWhileSignedInReachTheCloud()
	{
		Game.Home(save => { Game.Won(save, 3); save.diamonds = 2000; save.equipments[0][1] = 1; save.equipments[0][2] = 2; });
		SignIn();
		// An owned item equipped, another category looked at, the shop closed: the change is sent.
		Game.Click("GearButton");
		Game.Click("GearItem (2)");
		Game.Click("GearCategory (1)");
		Game.Click("GearCategory (0)");
		Game.Click("CloseGearShop");
		Assert.StartsWith("[[\"2\",\"1\",\"3\"", (string)Row()["equipment"]);

		Game.Click("ShopButton");
		Game.Click("BuyCoins5000");
		// Coins go from the new player's 0 to 5000, and diamonds from 2000 to 800.
		Assert.Equal(new object[] { 5000, 800 }, new[] { Row()["coins"], Row()["diamonds"] });

		Game.Click("GearButton");
		Game.Click("GearCategory (0)");
		Game.Click("GearItem (1)");
		Game.Click("GearBuy");
		Assert.Equal(4500, Row()["coins"]);
		Assert.StartsWith("[[\"2\",\"3\",\"2\"", (string)Row()["equipment"]);

		Game.Click("Level (4)");
		Game.Click("PlayButton");
		Game.Wait(2);
		var manager = UnityEngine.Object.FindObjectOfType<LevelManager>();
		// Debug goals until the level's first requirement (Req1) is reached, so the level ends
		// won.
		while (LevelManager.totalGoals < manager.Req1)
			Game.Click("Goal");
		Game.Kick(10);
		Game.Wait(3);
		// The stars won are not fixed, so the expected text uses whatever the local save recorded
		// for level 4, and the next line bounds it to 1–3.
		Assert.Equal(Stars(5, Game.Save.passedLevelsStars[0][4]), Row()["stars"]);
		Assert.InRange(Game.Save.passedLevelsStars[0][4], 1, 3);
		Assert.Equal(5, Row()["max_level"]);
	}

	[Fact]
	public void UnreachableDatabaseShowsTheErrorAndTheExitButton()
	{
		Game.Home(s => Game.Won(s, 3));
		// A wrong password on the live DataBaseManager makes the connection fail before any user
		// row is written.
		DataBaseManager.Instance.db_password = "not the password";
		SignIn();
		Assert.Equal("Connection error, please try again later", Game.Text("ConnectStatusText"));
		Assert.True(Game.Active("FacebookExitButton"));
		Assert.False(Game.Active("LoginGift"));
		Assert.Null(Row());
	}

	[Fact]
	public void AFailedLevelFetchShowsTheErrorAndTheExitButton()
	{
		Game.Home(s => Game.Won(s, 3));
		SignIn();
		// Turns this account's stored stars into text that is not valid JSON, so the next download
		// fails at GET_LEVELS.
		Sql("UPDATE levels l JOIN users u ON u.id = l.user_id SET l.stars = ']' WHERE u.facebook_id = @fb", command => command.ExecuteNonQuery());
		Game.Home(s => Game.Won(s, 3));
		events.Clear();
		SignIn();
		Assert.Equal("GET_LEVELS False Connection error, please try again later", events.Last());
		Assert.True(Game.Active("FacebookExitButton"));
	}

	[Fact]
	public void FriendsListAsksFacebookForTheFriends()
	{
		// Two friends given as (id, name) pairs; Dispose restores the previous list.
		FB.Friends = new List<KeyValuePair<string, string>> { new("101", "Ann Lee"), new("202", "Bob") };
		Game.Home(s => Game.Won(s, 3));
		SignIn();
		Game.Click("FriendsButton");
		Game.Click("FriendsListButton");
		FacebookManager.Instance.GetFriendsManager(out FriendsManager friends);
		Assert.Equal(2, friends.Count());
		Assert.Equal(new[] { "101", "202" }, new[] { friends.GetFriendId(0), friends.GetFriendId(1) });
	}
}
