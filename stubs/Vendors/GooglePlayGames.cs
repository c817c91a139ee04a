// Stand-in for the Google Play Games plug-in for Unity (GooglePlayGames, GooglePlayGames.BasicApi): no
// network. Activate makes PlayGamesPlatform the engine's Social.Active; signing in (Social.localUser.
// Authenticate) always succeeds as the local player named by the setting GPGS_PLAYER_NAME (default "Player").
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public Builder AddOauthScope(string scope) { return this; }
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesLocalUser : ILocalUser
	{
		public const string PlayerId = "g10000000000000000001";
		bool signedIn;

		public string userName
		{
			get
			{
				if (!signedIn) return string.Empty;
				var name = Environment.GetEnvironmentVariable("GPGS_PLAYER_NAME");
				return string.IsNullOrEmpty(name) ? "Player" : name;
			}
		}
		public string id { get { return signedIn ? PlayerId : string.Empty; } }
		public bool authenticated { get { return signedIn; } }

		public void Authenticate(Action<bool> callback)
		{
			signedIn = true;
			if (PlayGamesPlatform.DebugLogEnabled) Debug.Log("Play Games: signed in as " + userName);
			callback?.Invoke(true);
		}

		internal void SignOut() { signedIn = false; }
	}

	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;
		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

		public static bool DebugLogEnabled { get; set; }
		public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

		public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			if (DebugLogEnabled) Debug.Log("Play Games: activated");
			return Instance;
		}

		public ILocalUser localUser { get { return user; } }
		public string GetUserDisplayName() { return user.userName; }
		/// <summary>A placeholder address (no picture is ever served); null when signed out.</summary>
		public string GetUserImageUrl() { return user.authenticated ? "https://images.example/gpgs/" + user.id + ".png" : null; }
		/// <summary>Null: the configuration asks for no server auth code and there is no server here.</summary>
		public string GetServerAuthCode() { return null; }

		public void SignOut()
		{
			user.SignOut();
			if (DebugLogEnabled) Debug.Log("Play Games: signed out");
		}
	}
}
