// Part of the stand-in for the Unity engine: MonoBehaviour, coroutines and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, enabledState, started, startQueued;

		/// <summary>Runs the routine to its first yield at once; the rest runs once a frame after Update.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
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
		bool done;
		public bool isDone { get { return done; } }
		public float progress { get; internal set; }
		/// <summary>A scene load held with false waits at progress 0.9 until this is set true.</summary>
		public bool allowSceneActivation { get; set; } = true;
		internal void Finish() { progress = 1; done = true; }
	}
}
