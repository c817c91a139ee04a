// Stand-in for the Google Mobile Ads SDK for Unity (GoogleMobileAds.Api, AdMob): no network and no ad is
// drawn. LoadAd marks the ad loaded and raises OnAdLoaded at once (or, while MobileAds.NoFill is set,
// raises OnAdFailedToLoad); Show records the ad in
// MobileAds.ShownAds and raises opening (and started for a rewarded video), then for a rewarded video
// OnAdRewarded (unless RewardBasedVideoAd.WatchToEnd is false), then OnAdClosed; a shown full-screen ad
// is spent and must be loaded again. A banner's Show puts it on screen (recorded once).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		/// <summary>Every ad shown, in order: "interstitial", "rewarded" or "banner".</summary>
		public static readonly List<string> ShownAds = new List<string>();
		/// <summary>Whether there is no ad to fill a request, so every load fails; tests may set it.</summary>
		public static bool NoFill;

		public static void Initialize(string appId)
		{
			Debug.Log("AdMob: initialized " + appId);
		}

		internal static void Record(string kind, string adUnitId)
		{
			ShownAds.Add(kind);
			Debug.Log("AdMob: showing " + kind + " " + adUnitId);
		}
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class Reward : EventArgs { }

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public enum AdPosition { Bottom }

	/// <summary>What the three ad kinds share: loading, events, showing.</summary>
	public abstract class AdBase
	{
		protected string adUnitId;
		protected bool loaded;
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		protected void Load()
		{
			if (MobileAds.NoFill)
			{
				OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
				return;
			}
			loaded = true;
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}
		protected void RaiseOpening() { OnAdOpening?.Invoke(this, EventArgs.Empty); }
		protected void RaiseClosed() { OnAdClosed?.Invoke(this, EventArgs.Empty); }
		public bool IsLoaded() { return loaded; }
	}

	public class InterstitialAd : AdBase
	{
		bool destroyed;
		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
		public void LoadAd(AdRequest request) { if (!destroyed) Load(); }
		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			MobileAds.Record("interstitial", adUnitId);
			RaiseOpening();
			RaiseClosed();
		}
		public void Destroy() { destroyed = true; loaded = false; }
	}

	public class RewardBasedVideoAd : AdBase
	{
		/// <summary>Whether the player watches shown videos to the end (and so is rewarded); tests may clear it.</summary>
		public static bool WatchToEnd = true;
		public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;

		RewardBasedVideoAd() { }
		public void LoadAd(AdRequest request, string adUnitId) { this.adUnitId = adUnitId; Load(); }
		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			MobileAds.Record("rewarded", adUnitId);
			RaiseOpening();
			OnAdStarted?.Invoke(this, EventArgs.Empty);
			if (WatchToEnd) OnAdRewarded?.Invoke(this, new Reward());
			RaiseClosed();
		}
	}

	public class BannerView : AdBase
	{
		/// <summary>Whether the banner is on screen.</summary>
		bool visible;

		public BannerView(string adUnitId, AdSize size, AdPosition position) { this.adUnitId = adUnitId; }
		public void LoadAd(AdRequest request) { Load(); }
		public void Show()
		{
			if (visible) return;
			visible = true;
			MobileAds.Record("banner", adUnitId);
		}
	}
}
