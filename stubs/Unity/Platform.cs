// Part of the stand-in for the Unity engine: Social (UnityEngine.SocialPlatforms), WWW and UnityWebRequest
// (no request is ever sent), AndroidJavaClass/AndroidJavaObject (calls recorded) and the script attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}
	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void Authenticate(ILocalUser user, Action<bool> callback);
	}

	/// <summary>The platform Social uses until another is made active: signing in always succeeds, as a local user "Player".</summary>
	public class Local : ISocialPlatform
	{
		class User : ILocalUser
		{
			public string userName { get; private set; } = "";
			public string id { get; private set; } = "";
			public Texture2D image { get { return null; } }
			public bool authenticated { get; private set; }
			public void Authenticate(Action<bool> callback) { authenticated = true; userName = "Player"; id = "1"; callback?.Invoke(true); }
		}
		readonly User user = new User();
		public ILocalUser localUser { get { return user; } }
		public void Authenticate(ILocalUser u, Action<bool> callback) { user.Authenticate(callback); }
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
		public WWW(string url, byte[] postData) : this(url) { }
		public string url { get; private set; }
		public bool isDone { get { return Time.frameCount > frame; } }
		public float progress { get { return isDone ? 1 : 0; } }
		public string error { get { return isDone && !up ? Network.Offline : null; } }
		public string text { get { return ""; } }
		public byte[] bytes { get { return new byte[0]; } }
		public Texture2D texture { get { return isDone && up ? picture ?? (picture = new Texture2D(8, 8) { name = url ?? "" }) : null; } }
		public override bool keepWaiting { get { return !isDone; } }
		public void Dispose() { }
	}

	/// <summary>Records every call in Calls ("Class.Method(args)"; "new Class(args)" for a constructor) and returns defaults (a new recording object for an AndroidJavaObject result).</summary>
	public class AndroidJavaObject : IDisposable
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
		public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return Result<T>(Record(methodName, args)); }
		public T Get<T>(string fieldName) { Record("Get", new object[] { fieldName }); return Result<T>(fieldName); }
		public void Set<T>(string fieldName, T value) { Record("Set", new object[] { fieldName, value }); }
		public T GetStatic<T>(string fieldName) { Record("GetStatic", new object[] { fieldName }); return Result<T>(fieldName); }
		public void SetStatic<T>(string fieldName, T value) { Record("SetStatic", new object[] { fieldName, value }); }
		public void Dispose() { }
		public override string ToString() { return className; }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, false, null) { }
		internal AndroidJavaClass(string className, bool record) : base(className, false, null) { }
	}

	public abstract class PropertyAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute() : this(8) { } public SpaceAttribute(float height) { this.height = height; } }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	/// <summary>AddComponent adds the required components first when missing.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
	}

}

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		public string text { get { return ""; } }
		public byte[] data { get { return new byte[0]; } }
	}
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
	}

	/// <summary>Like WWW: nothing is sent; done on the next frame, with an error unless UNITY_NETWORK is "up".</summary>
	public class UnityWebRequest : IDisposable
	{
		int sentAt = -1;
		readonly bool up = Network.Up;
		public UnityWebRequest(string url) { this.url = url; downloadHandler = new DownloadHandler(); }
		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri); }
		public string url { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public bool isDone { get { return sentAt >= 0 && Time.frameCount > sentAt; } }
		public bool isNetworkError { get { return isDone && !up; } }
		public string error { get { return isNetworkError ? Network.Offline : null; } }
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			sentAt = Time.frameCount;
			return new UnityWebRequestAsyncOperation { webRequest = this, doneWhen = () => isDone };
		}
		public void Dispose() { }
	}
}
