// Stand-in for the Facebook SDK for Unity (Facebook.Unity): the calls the scripts make, answered at once
// on this machine. No network: Init succeeds, login signs in the user id of the setting FB_USER_ID
// (default "10000000000001"), named by the setting FB_USER_NAME (default "Player"); the name and
// picture queries answer with that name and a picture address (nothing is fetched from it), the
// friends query with FB.Friends (setting FB_FRIENDS, "id:Name,id:Name", default none) as Graph JSON;
// app events, shares and invites are recorded.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET }

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}
	public interface ILoginResult : IResult { }
	public interface IGraphResult : IResult { }
	public interface IShareResult : IResult { }
	public interface IAppInviteResult : IResult { }

	// One result type answers every callback: a success unless Error is set.
	public class Result : ILoginResult, IGraphResult, IShareResult, IAppInviteResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; } = "{}";
		public IDictionary<string, object> ResultDictionary => Facebook.MiniJSON.Json.Deserialize(RawResult) as Dictionary<string, object>;
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; set; }
		public string UserId { get; set; }
	}

	public static class FB
	{
		/// <summary>The signed-in user's friends as (id, name); filled from FB_FRIENDS, tests may change it.</summary>
		public static List<KeyValuePair<string, string>> Friends = ParseFriends(Environment.GetEnvironmentVariable("FB_FRIENDS"));
		/// <summary>Every LogAppEvent call: the event name and its parameters (or null).</summary>
		public static readonly List<KeyValuePair<string, Dictionary<string, object>>> AppEvents = new List<KeyValuePair<string, Dictionary<string, object>>>();
		/// <summary>Every share and invite made, e.g. "FeedShare https://..." or "AppInvite https://...".</summary>
		public static readonly List<string> Shares = new List<string>();

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

		public static string UserId
		{
			get { var id = Environment.GetEnvironmentVariable("FB_USER_ID"); return string.IsNullOrEmpty(id) ? "10000000000001" : id; }
		}

		public static string UserName
		{
			get { var name = Environment.GetEnvironmentVariable("FB_USER_NAME"); return string.IsNullOrEmpty(name) ? "Player" : name; }
		}

		public static List<KeyValuePair<string, string>> ParseFriends(string text)
		{
			var list = new List<KeyValuePair<string, string>>();
			foreach (var item in (text ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
			{
				int colon = item.IndexOf(':');
				list.Add(colon < 0 ? new KeyValuePair<string, string>(item, item) : new KeyValuePair<string, string>(item.Substring(0, colon).Trim(), item.Substring(colon + 1).Trim()));
			}
			return list;
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			Debug.Log("Facebook: initialized");
			onInitComplete?.Invoke();
		}

		public static void ActivateApp() { Debug.Log("Facebook: app activated"); }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			var token = new AccessToken { UserId = UserId };
			AccessToken.CurrentAccessToken = token;
			Debug.Log("Facebook: signed in as " + token.UserId);
			callback?.Invoke(new Result { RawResult = JsonSerializer.Serialize(new Dictionary<string, object> { ["user_id"] = token.UserId }) });
		}

		public static void LogOut() { AccessToken.CurrentAccessToken = null; }

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			AppEvents.Add(new KeyValuePair<string, Dictionary<string, object>>(logEvent, parameters));
			Debug.Log("Facebook event: " + logEvent);
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			var result = new Result();
			string path = query.Split('?')[0].Trim('/');
			if (!IsLoggedIn)
				result.Error = "An active access token must be used to query information about the current user.";
			else if (path == "me")
				result.RawResult = JsonSerializer.Serialize(new Dictionary<string, string> { ["id"] = UserId, ["first_name"] = UserName });
			else if (path == "me/picture")
				result.RawResult = JsonSerializer.Serialize(new Dictionary<string, object> { ["data"] = new Dictionary<string, string> { ["url"] = "https://graph.example/" + UserId + "/picture" } });
			else if (path == "me/friends")
				result.RawResult = JsonSerializer.Serialize(new Dictionary<string, object>
				{
					["data"] = Friends.Select(f => new Dictionary<string, string> { ["first_name"] = f.Value.Split(' ')[0], ["name"] = f.Value, ["id"] = f.Key }).ToList(),
					["summary"] = new Dictionary<string, int> { ["total_count"] = Friends.Count }
				});
			else
				result.Error = "Unsupported query in the stand-in: " + query;
			callback?.Invoke(result);
		}

		public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
		{
			Shares.Add("FeedShare " + link);
			Debug.Log("Facebook: feed share " + link);
			callback?.Invoke(new Result { RawResult = "{\"posted\":true}" });
		}

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
			{
				Shares.Add("AppInvite " + appLinkUrl);
				Debug.Log("Facebook: app invite " + appLinkUrl);
				callback?.Invoke(new Result { RawResult = "{\"didComplete\":true}" });
			}
		}
	}
}
