// Stand-in for the Flurry Analytics plug-in for Unity (namespace Analytics: IAnalytics, Flurry,
// MonoSingleton<T>, LogLevel): no network; events are recorded in Flurry.Events; sessions and events are printed.
using System.Collections.Generic;
using UnityEngine;

namespace Analytics
{
	public enum LogLevel { All }

	public interface IAnalytics
	{
		void SetLogLevel(LogLevel level);
		void StartSession(string iOSApiKey, string androidApiKey);
		void LogEvent(string eventName, Dictionary<string, string> parameters);
	}

	/// <summary>A component kept as one instance across scenes: the live one, or one made on first use.</summary>
	public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null) instance = FindObjectOfType<T>();
				if (instance == null)
				{
					var go = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(go);
					instance = go.AddComponent<T>();
				}
				return instance;
			}
		}
	}

	public class Flurry : MonoSingleton<Flurry>, IAnalytics
	{
		/// <summary>Every event logged, in order: its name and parameters (or null).</summary>
		public static readonly List<KeyValuePair<string, Dictionary<string, string>>> Events = new List<KeyValuePair<string, Dictionary<string, string>>>();

		public void SetLogLevel(LogLevel level) { }

		public void StartSession(string iOSApiKey, string androidApiKey)
		{
			UnityEngine.Debug.Log("Flurry: session started");
		}

		public void LogEvent(string eventName, Dictionary<string, string> parameters)
		{
			Events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, parameters == null ? null : new Dictionary<string, string>(parameters)));
			string text = "Flurry event: " + eventName;
			if (parameters != null && parameters.Count > 0)
			{
				var pairs = new List<string>();
				foreach (var p in parameters) pairs.Add(p.Key + "=" + p.Value);
				text += " (" + string.Join(", ", pairs) + ")";
			}
			UnityEngine.Debug.Log(text);
		}
	}
}
