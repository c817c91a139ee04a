// The host does what the Unity player does for the scripts: it registers the scenes (built in code
// by GdprScene, HomeScene and LevelScene), loads the first one, runs frames and routes the player's
// input (clicks on buttons, the kick on the ball) to the objects a scene wires them to.
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
	public const float FrameTime = 0.1f;
	public const string Help = "commands: click NAME | wait SECONDS | kick | show [NAME] | quit";
	static bool registered;

	/// <summary>Registers the build list and loads the first scene, as the player does at launch.</summary>
	public static void Start()
	{
		if (!registered)
		{
			Engine.RegisterScene("GDPR", GdprScene.Build);
			Engine.RegisterScene("Home", HomeScene.Build);
			Engine.RegisterScene("Level1", LevelScene.Build);
			registered = true;
		}
		SceneManager.LoadScene("GDPR");
		Engine.Run(1f, FrameTime);
	}

	/// <summary>Runs one command; false when the host should stop.</summary>
	public static bool Execute(string line, TextWriter output)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;
		string argument = words.Length > 1 ? words[1].Trim() : null;
		switch (words[0].ToLowerInvariant())
		{
			case "click":
				output.WriteLine(Click(argument) ? "clicked " + argument : "no active button named " + argument);
				break;
			case "wait":
				Engine.Run(float.Parse(argument ?? "1", System.Globalization.CultureInfo.InvariantCulture), FrameTime);
				break;
			case "kick":
				output.WriteLine(Kick() ? "kicked" : "no ball to kick");
				break;
			case "show":
				output.Write(Show(argument));
				break;
			case "quit":
				return false;
			default:
				output.WriteLine(Help);
				break;
		}
		return true;
	}

	/// <summary>A tap on a button: only an active, interactable one answers, and a frame runs after it.</summary>
	public static bool Click(string name)
	{
		Button button = Engine.AllObjects.Where(o => o.name == name && o.activeInHierarchy)
			.Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null && b.enabled && b.interactable);
		if (button == null)
			return false;
		// As Unity's event system does, an exception in a click handler is logged and the game goes on.
		try
		{
			button.onClick.Invoke();
		}
		catch (Exception e) when (!Engine.ThrowScriptExceptions)
		{
			Debug.LogException(e);
		}
		Engine.Step(FrameTime);
		return true;
	}

	/// <summary>The player's swipe on the ball ends with the finger lifted: the ball gets OnMouseUp.</summary>
	public static bool Kick()
	{
		GameObject ball = Engine.AllObjects.FirstOrDefault(o => o.name == "Ball" && o.activeInHierarchy);
		if (ball == null)
			return false;
		ball.SendMessage("OnMouseUp");
		Engine.Step(FrameTime);
		return true;
	}

	/// <summary>The active texts (and image fill amounts) under an object, or of the whole screen.</summary>
	public static string Show(string name)
	{
		var roots = name == null
			? Engine.AllObjects.Where(o => o.transform.parent == null)
			: Engine.AllObjects.Where(o => o.name == name && o.activeInHierarchy);
		var result = new StringBuilder();
		result.AppendLine("[scene " + SceneManager.GetActiveScene().name + "]");
		if (name == null && UnityEngine.Audio.AudioMixerSnapshot.Active != null)
			result.AppendLine("[audio " + UnityEngine.Audio.AudioMixerSnapshot.Active.name + "]");
		foreach (GameObject root in roots.ToList())
			Describe(root.transform, result);
		return result.ToString();
	}

	static void Describe(Transform node, StringBuilder result)
	{
		if (!node.gameObject.activeInHierarchy)
			return;
		Text text = node.GetComponent<Text>();
		if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
			result.AppendLine(Path(node) + ": " + text.text);
		Image image = node.GetComponent<Image>();
		if (image != null && image.enabled && image.type == Image.Type.Filled)
			result.AppendLine(Path(node) + " fill: " + image.fillAmount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
		foreach (Transform child in node)
			Describe(child, result);
	}

	static string Path(Transform node)
	{
		return node.parent == null ? node.name : Path(node.parent) + "/" + node.name;
	}
}
