// Part of the stand-in for the Unity engine: the player loop the host drives (UnityEngine.Engine), script
// messages, coroutines, scene loading and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>What the Unity player does: the host registers scenes, loads one and steps frames.</summary>
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly List<KeyValuePair<int, AsyncOperation>> loads = new List<KeyValuePair<int, AsyncOperation>>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		internal static bool inFrame, building, loading, endOfFrame;
		internal static int activeScene = -1;

		/// <summary>When true, an exception thrown by a script message or coroutine is rethrown instead of logged.</summary>
		public static bool ThrowScriptExceptions { get; set; }
		internal static void Write(string line) { Console.Out.WriteLine(line); }

		/// <summary>Adds a scene to the build list (its build index is the registration order).</summary>
		public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		/// <summary>Every live GameObject, inactive ones included, in creation order.</summary>
		public static IEnumerable<GameObject> AllObjects { get { return LiveObjects(); } }
		/// <summary>The first live GameObject with that name, inactive ones included.</summary>
		public static GameObject FindAny(string name) { foreach (GameObject go in LiveObjects()) if (go.name == name) return go; return null; }

		/// <summary>One frame: time, pending scene loads, Start, Update, coroutines, LateUpdate, end-of-frame coroutines, Destroy.</summary>
		public static void Step(float deltaTime)
		{
			if (inFrame) throw new InvalidOperationException("Engine.Step called during a frame");
			Time.Advance(deltaTime);
			inFrame = true;
			endOfFrame = false;
			try
			{
				ProcessLoads();
				RunStarts();
				foreach (MonoBehaviour mb in behaviours.ToArray()) if (Runs(mb)) Send(mb, "Update", null);
				ResumeCoroutines(false);
				foreach (MonoBehaviour mb in behaviours.ToArray()) if (Runs(mb)) Send(mb, "LateUpdate", null);
				endOfFrame = true;
				ResumeCoroutines(true);
				for (int pass = 0; pass < 10 && destroyQueue.Count > 0; pass++)
				{
					var due = destroyQueue.FindAll(p => p.Value <= Time.exactTime + 1e-5);
					if (due.Count == 0) break;
					destroyQueue.RemoveAll(p => p.Value <= Time.exactTime + 1e-5);
					foreach (var p in due) DestroyNow(p.Key, true);
				}
			}
			finally { inFrame = false; }
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		/// <summary>Steps frames of `step` seconds until `seconds` of unscaled time have passed.</summary>
		public static void Run(float seconds, float step = 0.1f)
		{
			if (step <= 0) throw new ArgumentOutOfRangeException(nameof(step));
			for (double left = seconds; left > 1e-6; left -= step) Step((float)Math.Min(step, left));
		}

		/// <summary>
		/// Ends the running game as quitting does: active scripts get OnDisable (so they leave static events),
		/// then every object is destroyed and loads, coroutines, time and records are forgotten; keeps the scene list.
		/// </summary>
		public static void Reset()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.enabledState && mb.go.activeInHierarchy) { mb.enabledState = false; Send(mb, "OnDisable", null); }
			foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); startQueue.Clear(); destroyQueue.Clear(); loads.Clear();
			inFrame = building = loading = endOfFrame = false;
			activeScene = -1;
			Time.ResetClock();
			SceneManager.ClearHandlers();
			PlayerPrefs.Forget();
			Resources.cache.Clear();
			Application.ResetRecords();
			Screen.ResetDefaults();
			Social.Active = null;
			UnityEngine.Audio.AudioMixerSnapshot.Active = null;
			AndroidJavaObject.Calls.Clear();
		}

		/// <summary>Sends OnApplicationPause(paused) to every active script, as the player does when the app goes to the background and back.</summary>
		public static void ApplicationPause(bool paused) { SendToAll("OnApplicationPause", paused); }
		internal static void SendToAll(string message, object arg)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (!mb.destroyed && mb.go.activeInHierarchy) Send(mb, message, arg);
		}

		internal static List<GameObject> LiveObjects() { objects.RemoveAll(o => o.destroyed); return new List<GameObject>(objects); }
		internal static List<GameObject> Roots() { return LiveObjects().FindAll(o => o.transform.parent == null); }
		internal static IEnumerable<Object> FindLive(Type type)
		{
			foreach (GameObject go in LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.components.ToArray()) if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
			}
		}
		internal static bool PathMatches(GameObject go, string path)
		{
			string[] parts = path.Trim('/').Split('/');
			Transform t = go.transform;
			for (int i = parts.Length - 1; i >= 0; i--) { if (t == null || t.name != parts[i]) return false; t = t.parent; }
			return !path.StartsWith("/") || t == null;
		}

		// ---- script messages ----
		static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.started && mb.enabledState && !Dying(mb); }
		static bool Dying(Component c)
		{
			if (c.dying) return true;
			for (Transform t = c.transform; t != null; t = t.parent) if (t.go.dying) return true;
			return false;
		}

		/// <summary>Sends Awake/OnEnable or OnDisable to every script of the hierarchy whose state changed.</summary>
		internal static void Refresh(GameObject go)
		{
			if (building) return;
			foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour mb) UpdateState(mb);
			foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
		}

		internal static void UpdateState(MonoBehaviour mb)
		{
			if (building || mb.destroyed || mb.go == null) return;
			bool active = mb.go.activeInHierarchy;
			if (active && !mb.awoken)
			{
				mb.awoken = true;
				Send(mb, "Awake", null);
				if (mb.destroyed) return;
				active = mb.go.activeInHierarchy;
			}
			bool on = active && mb.enabled;
			if (on && !mb.enabledState)
			{
				mb.enabledState = true;
				if (!mb.started && !mb.startQueued) { mb.startQueued = true; startQueue.Add(mb); }
				Send(mb, "OnEnable", null);
			}
			else if (!on && mb.enabledState)
			{
				mb.enabledState = false;
				Send(mb, "OnDisable", null);
			}
			if (!mb.go.activeInHierarchy) StopCoroutines(mb);
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 100 && startQueue.Count > 0; pass++)
			{
				MonoBehaviour[] batch = startQueue.ToArray();
				startQueue.Clear();
				foreach (MonoBehaviour mb in batch)
				{
					mb.startQueued = false;
					if (mb.destroyed || mb.started || !mb.enabledState || Dying(mb)) continue;
					mb.started = true;
					if (Invoke(mb, "Start", null, out object r) && r is IEnumerator e) StartCoroutine(mb, e);
				}
			}
		}

		/// <summary>Calls the named method (any visibility, declared on the script's class or a base class); false when there is none.</summary>
		internal static bool Send(MonoBehaviour mb, string name, object arg) { return Invoke(mb, name, arg, out _); }
		static bool Invoke(MonoBehaviour mb, string name, object arg, out object result)
		{
			result = null;
			Type type = mb.GetType();
			if (!methods.TryGetValue((type, name), out MethodInfo[] found))
			{
				var l = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract && l.Find(o => o.GetBaseDefinition() == m.GetBaseDefinition()) == null) l.Add(m);
				methods[(type, name)] = found = l.ToArray();
			}
			if (found.Length == 0) return false;
			MethodInfo method = Array.Find(found, m => m.GetParameters().Length == 1 && arg != null && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))
				?? Array.Find(found, m => m.GetParameters().Length == 0) ?? found[0];
			ParameterInfo[] ps = method.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try { result = method.Invoke(mb, args); }
			catch (TargetInvocationException e) { Report(e.InnerException); }
			catch (ArgumentException e) { Report(e); }
			return true;
		}

		/// <summary>A script's exception: logged (and the engine goes on), or rethrown when ThrowScriptExceptions is set.</summary>
		internal static void Report(Exception e)
		{
			if (ThrowScriptExceptions) ExceptionDispatchInfo.Capture(e).Throw();
			Debug.LogException(e);
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (owner.destroyed || owner.go == null) return null;
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines) if (co.owner == (object)owner) co.done = true;
		}

		static void Advance(Coroutine co)
		{
			co.waitCoroutine = null; co.waitOperation = null; co.endOfFrame = false; co.until = 0;
			while (!co.done)
			{
				if (co.stack.Count == 0) { co.done = true; return; }
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { co.done = true; Report(e); return; }
				if (co.done) return;
				if (!more) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.frame = Time.frameCount + 1;
				if (y is WaitForSeconds w) co.until = Time.exactTime + w.seconds;
				else if (y is WaitForEndOfFrame) { co.endOfFrame = true; if (inFrame && !endOfFrame) co.frame = Time.frameCount; }
				else if (y is Coroutine c) co.waitCoroutine = c;
				else if (y is AsyncOperation op) co.waitOperation = op;
				return;
			}
		}

		static void ResumeCoroutines(bool atEndOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || co.owner.go == null || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
				if (co.endOfFrame != atEndOfFrame || Time.frameCount < co.frame || Time.exactTime < co.until - 1e-5) continue;
				if (co.waitCoroutine != null && !co.waitCoroutine.done) continue;
				if (co.waitOperation != null && !co.waitOperation.isDone) continue;
				Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---- scenes ----
		internal static AsyncOperation RequestLoad(int index, bool async)
		{
			if (index == int.MinValue) return null;
			if (index < 0 || index >= scenes.Count)
			{
				Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			// A synchronous load asked for by the host between frames happens at once, before this
			// call returns. A synchronous load asked for during a frame or during another load is
			// queued for the next Step. Unity never loads a scene inside the LoadScene call
			// itself.
			if (!async && !inFrame && !loading) { LoadNow(index); return null; }
			AsyncOperation op = async ? new AsyncOperation() : null;
			loads.Add(new KeyValuePair<int, AsyncOperation>(index, op));
			return op;
		}

		static void ProcessLoads()
		{
			while (loads.Count > 0)
			{
				var l = loads[0];
				// An async load reaches progress 0.9 in the first frame that sees it. It completes
				// in the first later frame where allowSceneActivation is true, so it takes at
				// least two Steps. Only the first queued load can be waiting here, because the
				// method returns at this point. In Unity the number of frames depends on the scene
				// being loaded.
				if (l.Value != null && l.Value.progress < 0.9f) { l.Value.progress = 0.9f; return; }
				if (l.Value != null && !l.Value.allowSceneActivation) return;
				loads.RemoveAt(0);
				LoadNow(l.Key);
				l.Value?.Finish();
			}
		}

		/// <summary>Destroys what is not kept, builds the scene (no messages), then Awake/OnEnable, sceneLoaded, OnLevelWasLoaded.</summary>
		static void LoadNow(int index)
		{
			loading = true;
			try
			{
				foreach (GameObject go in Roots()) if (!go.kept) DestroyNow(go, true);
				activeScene = index;
				building = true;
				try { scenes[index].Value?.Invoke(); }
				finally { building = false; }
				foreach (MonoBehaviour mb in behaviours.ToArray()) UpdateState(mb);
				SceneManager.RaiseLoaded(SceneManager.GetActiveScene());
				SendToAll("OnLevelWasLoaded", index);
			}
			finally { loading = false; }
		}

		// ---- destruction ----
		internal static void DestroyNow(Object obj, bool messages)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				var all = new List<GameObject>();
				Collect(go, all);
				if (messages)
				{
					foreach (GameObject g in all) foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour mb && mb.enabledState && !mb.destroyed) { mb.enabledState = false; Send(mb, "OnDisable", null); }
					foreach (GameObject g in all) foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Send(mb, "OnDestroy", null);
				}
				if (go.destroyed) return;
				go.transform.parentTransform?.children.Remove(go.transform);
				foreach (GameObject g in all) { g.destroyed = true; foreach (Component c in g.components) { c.destroyed = true; if (c is MonoBehaviour mb) StopCoroutines(mb); } }
			}
			else if (obj is Component comp)
			{
				if (comp is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
				if (comp is MonoBehaviour mb)
				{
					if (messages && mb.enabledState) { mb.enabledState = false; Send(mb, "OnDisable", null); }
					if (messages && mb.awoken && !mb.destroyed) Send(mb, "OnDestroy", null);
					StopCoroutines(mb);
				}
				comp.go?.components.Remove(comp);
				comp.destroyed = true;
			}
			else obj.destroyed = true;
		}
		static void Collect(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform t in go.transform.children.ToArray()) Collect(t.gameObject, into);
		}
	}
}
