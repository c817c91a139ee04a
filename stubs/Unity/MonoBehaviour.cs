// Part of the stand-in for the Unity engine: MonoBehaviour, coroutines and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, enabledState, started, startQueued;

		/// <summary>Runs the routine to its first yield at once; the rest runs once a frame after Update.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			for (Type t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (m != null && typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
					return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }), methodName);
			}
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.routine == routine); }
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.methodName == methodName); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, endOfFrame;
		internal int frame;
		internal double until;
		internal Coroutine waitCoroutine;
		internal AsyncOperation waitOperation;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		/// <summary>Waits this many seconds of scaled game time.</summary>
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		double end = -1;
		public float waitTime { get; set; }
		/// <summary>Waits this many seconds of unscaled time (counted from the first check).</summary>
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting
		{
			get
			{
				if (end < 0) end = Time.realtime + waitTime;
				if (Time.realtime < end - 1e-5) return true;
				end = -1;
				return false;
			}
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		Action<AsyncOperation> onCompleted;
		internal Func<bool> doneWhen;
		bool done;
		public bool isDone { get { if (!done && doneWhen != null && doneWhen()) Finish(); return done; } }
		public float progress { get; internal set; }
		/// <summary>A scene load held with false waits at progress 0.9 until this is set true.</summary>
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
		public event Action<AsyncOperation> completed
		{
			add { if (isDone) value(this); else onCompleted += value; }
			remove { onCompleted -= value; }
		}
		internal void Finish() { progress = 1; done = true; Action<AsyncOperation> a = onCompleted; onCompleted = null; a?.Invoke(this); }
	}
}
