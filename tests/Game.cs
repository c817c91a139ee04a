// The tests' way into the game: each test installs it anew (a fresh save folder and settings) and
// plays it through the host, as a user would: clicks, waits, kicks, and what the screen shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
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

	/// <summary>A returning player on Home: a first start, the save edited and written as the game writes it, a start from it.</summary>
	public static string Home(Action<DataSaver> edit, string language = null)
	{
		string first = Start(language);
		edit?.Invoke(Save);
		Save.SaveData();
		ChestRewardController.currentStars = ChestRewardController.previousStars = 0;
		return Start(language, f => File.Copy(Path.Combine(first, "guardado.octo"), Path.Combine(f, "guardado.octo")));
	}

	/// <summary>Stage 0's stars, level 1 first (the placeholder at index 0 is added).</summary>
	public static void Stars(DataSaver save, params int[] stars)
	{
		save.passedLevelsStars[0] = new List<int> { 3 }.Concat(stars).ToList();
	}

	/// <summary>The first `passed` levels won at three stars.</summary>
	public static void Won(DataSaver save, int passed)
	{
		Stars(save, Enumerable.Repeat(3, passed).ToArray());
	}

	public static string Scene()
	{
		return SceneManager.GetActiveScene().name;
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
