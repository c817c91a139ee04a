// The tests' way into the game: each test installs it anew (a fresh save folder and settings) and
// plays it through the host, as a user would: clicks, waits, kicks, and what the screen shows.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
	/// <summary>A fresh install: a new save folder, the given system language, then the GDPR scene.</summary>
	public static string Install(string language = null, Action<string> beforeStart = null)
	{
		Engine.Reset();
		Facebook.Unity.FB.LogOut();
		string folder = Path.Combine(Path.GetTempPath(), "football-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
		Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", language);
		beforeStart?.Invoke(folder);
		Host.Start();
		return folder;
	}

	/// <summary>Installs and accepts GDPR, which opens Home (a new player is sent into level 1).</summary>
	public static string Start(string language = null, Action<string> beforeStart = null)
	{
		string folder = Install(language, beforeStart);
		Click("AcceptButton");
		Wait(5);
		return folder;
	}

	public static void Click(string name)
	{
		Assert.True(Host.Click(name), "no active button named " + name);
	}

	public static void Kick(int times = 1)
	{
		for (int i = 0; i < times; i++)
			Assert.True(Host.Kick(), "no ball");
	}

	public static void Wait(float seconds)
	{
		Engine.Run(seconds, Host.FrameTime);
	}

	/// <summary>The text of the Text on the first object with that name, active or not.</summary>
	public static string Text(string name)
	{
		GameObject go = Engine.FindAny(name);
		Assert.True(go != null, "no object named " + name);
		return go.GetComponent<Text>().text;
	}

	public static bool Active(string name)
	{
		GameObject go = Engine.FindAny(name);
		return go != null && go.activeInHierarchy;
	}

	public static DataSaver Save
	{
		get { return DataSaver.instance; }
	}
}
