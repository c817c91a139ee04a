// Part of the stand-in for the Unity engine: UnityEngine.SceneManagement over the build list the host registers
// with Engine.RegisterScene.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single }

	public struct Scene : IEquatable<Scene>
	{
		readonly string sceneName;
		readonly int index;
		internal Scene(string name, int buildIndex) { sceneName = name; index = buildIndex; }
		public string name { get { return sceneName ?? ""; } }
		public bool Equals(Scene o) { return sceneName == o.sceneName && index == o.index; }
		public override bool Equals(object o) { return o is Scene s && Equals(s); }
		public override int GetHashCode() { return index; }
	}

	/// <summary>
	/// LoadScene loads at once when called between frames (the host's first load), otherwise at the start of the
	/// next Engine.Step. LoadSceneAsync reaches progress 0.9 on the next Step and loads on the Step after that
	/// (or, with allowSceneActivation false, on the first Step after it is set true).
	/// </summary>
	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static Scene GetActiveScene() { return Engine.activeScene < 0 ? new Scene() : new Scene(Engine.scenes[Engine.activeScene].Key, Engine.activeScene); }
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Engine.RequestLoad(Find(sceneName), false); }
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { Engine.RequestLoad(sceneBuildIndex, false); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { return Engine.RequestLoad(Find(sceneName), true); }

		internal static int IndexOf(string name) { return Engine.scenes.FindIndex(s => s.Key == name); }
		static int Find(string name)
		{
			int i = IndexOf(name);
			if (i < 0) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings."); return int.MinValue; }
			return i;
		}
		internal static void RaiseLoaded(Scene scene)
		{
			if (sceneLoaded == null) return;
			foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
			{
				try { handler(scene, LoadSceneMode.Single); }
				catch (Exception e) { Engine.Report(e); }
			}
		}
		internal static void ClearHandlers() { sceneLoaded = null; }
	}
}
