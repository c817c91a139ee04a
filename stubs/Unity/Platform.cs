// Part of the stand-in for the Unity engine: Social (UnityEngine.SocialPlatforms), WWW and UnityEngine.Networking
// (no request is ever sent), AndroidJavaClass/AndroidJavaObject (calls recorded) and the script attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
	}

	/// <summary>The platform Social uses until another is made active: signing in always succeeds.</summary>
	public class Local : ISocialPlatform
	{
		class User : ILocalUser
		{
			public void Authenticate(Action<bool> callback) { callback?.Invoke(true); }
		}
		readonly User user = new User();
		public ILocalUser localUser { get { return user; } }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform active;
		/// <summary>The social platform in use (a Local one by default; Play Games sets itself).</summary>
		public static ISocialPlatform Active { get { return active ?? (active = new Local()); } set { active = value; } }
		public static ILocalUser localUser { get { return Active.localUser; } }
	}

	static class Network
	{
		internal static bool Up { get { return Environment.GetEnvironmentVariable("UNITY_NETWORK") == "up"; } }
		internal const string Offline = "Cannot resolve destination host";
	}

	/// <summary>
	/// Nothing is sent: the request is done from the next frame on, with error "Cannot resolve destination host" and
	/// an empty body — or, when UNITY_NETWORK is "up", with no error, an empty body and a blank 8x8 texture.
	/// </summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly int frame = Time.frameCount;
		readonly bool up = Network.Up;
		Texture2D picture;
		public WWW(string url) { this.url = url; }
		public string url { get; private set; }
		public bool isDone { get { return Time.frameCount > frame; } }
		public string error { get { return isDone && !up ? Network.Offline : null; } }
		public Texture2D texture { get { return isDone && up ? picture ?? (picture = new Texture2D(8, 8) { name = url ?? "" }) : null; } }
		public override bool keepWaiting { get { return !isDone; } }
		public void Dispose() { }
	}

	/// <summary>Records every call in Calls ("Class.Method(args)"; "new Class(args)" for a constructor) and returns defaults (a new recording object for an AndroidJavaObject result).</summary>
	public class AndroidJavaObject
	{
		public static readonly List<string> Calls = new List<string>();
		protected readonly string className;
		public AndroidJavaObject(string className, params object[] args) : this(className, true, args) { }
		internal AndroidJavaObject(string className, bool record, object[] args)
		{
			this.className = className;
			if (record) Calls.Add("new " + className + "(" + Args(args) + ")");
		}
		static string Args(object[] args) { return args == null ? "" : string.Join(", ", args.Select(a => a == null ? "null" : a is AndroidJavaObject j ? j.className : a.ToString())); }
		T Result<T>(string what) { return typeof(T) == typeof(AndroidJavaObject) || typeof(T) == typeof(AndroidJavaClass) ? (T)(object)(typeof(T) == typeof(AndroidJavaClass) ? new AndroidJavaClass(className + "." + what, false) : new AndroidJavaObject(className + "." + what, false, null)) : default(T); }
		string Record(string method, object[] args) { Calls.Add(className + "." + method + "(" + Args(args) + ")"); return method; }
		public void Call(string methodName, params object[] args)
		{
			Record(methodName, args);
			// Another activity (the share sheet) takes the app to the background; the user then comes back.
			if (methodName == "startActivity") { Engine.ApplicationPause(true); Engine.ApplicationPause(false); }
		}
		public T Call<T>(string methodName, params object[] args) { return Result<T>(Record(methodName, args)); }
		public T CallStatic<T>(string methodName, params object[] args) { return Result<T>(Record(methodName, args)); }
		public T GetStatic<T>(string fieldName) { Record("GetStatic", new object[] { fieldName }); return Result<T>(fieldName); }
		public override string ToString() { return className; }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, false, null) { }
		internal AndroidJavaClass(string className, bool record) : base(className, false, null) { }
	}

	public abstract class PropertyAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : PropertyAttribute { }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	/// <summary>AddComponent adds the required components first when missing.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type required;
		public RequireComponent(Type requiredComponent) { required = requiredComponent; }
	}

}

namespace UnityEngine.Networking
{
	// The scripts only import this namespace; none of them makes a web request.
	public class UnityWebRequest { }
}
