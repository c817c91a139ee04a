/*
 * Keeps one persistent object that loads and shows AdMob interstitial, rewarded video and banner
 * ads, and skips them whenever the saved ads-off flag is set. Start initializes the SDK, requests
 * the first interstitial and rewarded ad, and creates a bottom banner that shows itself once it
 * loads. SDK event handlers set flags such as _interstitialLoaded, InterstitialCallbackReceived
 * and RewardedHidden, and coroutines poll those flags with WaitUntil to show an ad and then run
 * the caller's action. Each show path also sets noAdAfterOnPause, which code outside this class
 * reads.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using GoogleMobileAds.Api;

public class MacroAdsManager : MonoBehaviour {

    /// <summary>
    /// Raised from the banner's loaded handler after the banner is shown; it may have no
    /// subscribers, so the handler checks it for null.
    /// </summary>
    public static Action onBannerShowed;
    [HideInInspector]
    public bool bannerShowed = false;
    /// <summary>
    /// True from LoadAd until the loaded or failed event arrives, so RequestInterstitial does not
    /// destroy an ad whose load is still pending.
    /// </summary>
    private bool requestingInterstitial;


    /// <summary>
    /// Holds the first instance to run Awake; later copies destroy themselves.
    /// </summary>
    public static MacroAdsManager Instance = null;
    /// <summary>
    /// Stays true until the start interstitial has been shown, or until ShowInterstitialOnStart
    /// finds ads turned off.
    /// </summary>
    private bool interstitialOnStart = true;

    
    private const string appId = "ADMOB_APP_ID";

    private const string adInterstitialId = "ADMOB_INTERSTITIAL_UNIT_ID";

    private const string adRewardedId = "ADMOB_REWARDED_UNIT_ID";

    private const string bannerId = "ADMOB_BANNER_UNIT_ID";

    private InterstitialAd interstitial;
    private RewardBasedVideoAd rewarded;
    private BannerView banner;

    /// <summary>
    /// Set by HandleOnAdLoaded and cleared each time RequestInterstitial builds a new ad;
    /// ShowInterstitialWhenReady waits on it.
    /// </summary>
    private bool _interstitialLoaded = false;

    /// <summary>
    /// RewardedHidden ends the wait in ShowAdmobRewarded; RewardedCompleted records whether the
    /// reward event fired during that attempt.
    /// </summary>
    bool RewardedHidden = false;
    bool RewardedCompleted = false;

    /// <summary>
    /// Set on close or on load failure so ShowInterstitialWithCallbackCoroutine can resume.
    /// </summary>
    private bool InterstitialCallbackReceived;

    /// <summary>
    /// Re-entry guard for ShowRewarded, cleared when the rewarded coroutine finishes or a scene
    /// loads.
    /// </summary>
    bool loadingRewarded = false;

    /// <summary>
    /// Reads the saved flag on every access, so a purchase that turns ads off takes effect on the
    /// next call.
    /// </summary>
    private bool NoAds
    {
        get
        {
            return DataSaver.instance.adsOff;
        }
    }

    private void Awake()
    {
        // Start only runs on enabled components, so disabling the duplicate keeps it from
        // initializing the SDK and subscribing handlers before its deferred Destroy.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            enabled = false;
        }
    }
    [HideInInspector]
    public bool noAdAfterOnPause = false;

    // Use this for initialization
    bool initialized = false;
    /// <summary>
    /// Handlers are attached before each LoadAd so a fast load event is not missed; initialized is
    /// set last, and ShowInterstitialWhenReady waits for it.
    /// </summary>
    void Start () {

        //Iniciamos la SDK de AdMob
        MobileAds.Initialize(appId);
        // Mejoras de publicidad
        RequestInterstitial();
        // Publicidad de recompensa
        rewarded = RewardBasedVideoAd.Instance;
        rewarded.OnAdClosed += HandleRewardedClosed;
        rewarded.OnAdRewarded += HandleRewardedCompleted;
        rewarded.OnAdLoaded += HandleRewardedLoaded;
        rewarded.OnAdFailedToLoad += HandleRewardedFailedToLoad;
        rewarded.OnAdStarted += HandleRewardedStarted;
        AdRequest requestRewarded = new AdRequest.Builder().Build();
        rewarded.LoadAd(requestRewarded, adRewardedId); 

        // The banner is created only here and only when this check passes; RequestBannerAd relies
        // on it existing.
        if (!NoAds && (Screen.height == PluginTest.getDisplayRealHeightPixels())) {

            banner = new BannerView(bannerId, AdSize.Banner, AdPosition.Bottom);
            // Closing the banner loads a new one in its place.
            banner.OnAdClosed += (object a, EventArgs b) =>
            {
                RequestBannerAd();
            };
            banner.OnAdFailedToLoad += HandleBannerAdFailedToLoad;
            banner.OnAdLeavingApplication += (object a, EventArgs b) =>
            {
                noAdAfterOnPause = true;
            };
            // A banner is shown as soon as it loads, and only then does bannerShowed become true.
            banner.OnAdLoaded += (object a, EventArgs b) =>
            {
                banner.Show();
                bannerShowed = true;

                if (onBannerShowed != null)
                    onBannerShowed();
            };
            banner.OnAdOpening += (object a, EventArgs b) =>
            {
                //screen that opens when clickek the banner
            };
            RequestBannerAd();
        }
        
        initialized = true;

    }

    private void HandleBannerAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
    }

    /// <summary>
    /// Builds a fresh request each time; call it only after Start has created the banner.
    /// </summary>
    public void RequestBannerAd()
    {
        AdRequest request = new AdRequest.Builder().Build();
        banner.LoadAd(request);
    }

    public void ShowInterstitialOnStart()
    {
        // Clearing the flag when ads are off makes every later call do nothing.
        if (NoAds)
            interstitialOnStart = false;

        // interstitialOnStart is set to false when we start another game or keep playing without watching the ad
        if (interstitialOnStart)
            StartCoroutine(ShowInterstitialWhenReady());
    }

    void OnLevelWasLoaded(int level)
    {
        // Lets ShowRewarded accept a new request after a scene change, even if an earlier rewarded
        // coroutine is still waiting.
        loadingRewarded = false;
    }

    private IEnumerator ShowInterstitialWhenReady()
    {
        if (!NoAds)
        {
            yield return new WaitUntil(() => initialized);
            // Loads again after a failed load, which nothing else retries.
            RequestInterstitial();
            yield return new WaitUntil(() => _interstitialLoaded);
            ShowInterstitial();
            interstitialOnStart = false;
        }
    }

    /// <summary>
    /// When no ad is loaded, this requests one and shows nothing on this call.
    /// </summary>
    public void ShowInterstitial()
    {
        if (!NoAds)
        {
            noAdAfterOnPause = true;

            if (_interstitialLoaded)
            {
                interstitial.Show();
            }
            else
            {
                RequestInterstitial();
            }
        }

    }

    public void ShowInterstitialWithCallback(Action OnCallback)
    {

        if (!NoAds)
        {
            noAdAfterOnPause = true;
            StartCoroutine(ShowInterstitialWithCallbackCoroutine(OnCallback));
        }
        else
        {
            // With ads off, the callback runs at once, inside this call.
            OnCallback();
        }
    }

    IEnumerator ShowInterstitialWithCallbackCoroutine(Action OnCallback)
    {
        // Reset before showing so that an earlier close or failure does not release this wait.
        InterstitialCallbackReceived = false;
        StartCoroutine(ShowInterstitialWhenReady());
        yield return new WaitUntil(() => InterstitialCallbackReceived);
        OnCallback();
    }

    public void ShowBanner()
    {
    }

    public void ShowBannerWithCallback(Action OnCallback)
    {
        if (!NoAds)
        {
            if (GetBannerDimensions().height != 0)
            {
                OnCallback();
            }
        }
    }

    public void HideBanner()
    {
    }

    public Rect GetBannerDimensions()
    {
        Rect bannerDim = new Rect(0, 0, 0, 0);
        return bannerDim;
    }

    public void ShowRewarded(Action OnAdComplete, Action OnAdIncomplete)
    {
        // A call made while a rewarded flow is running returns without invoking either callback.
        if (loadingRewarded) return;
        noAdAfterOnPause = true;

        loadingRewarded = true;

        StartCoroutine(ShowAdmobRewarded(OnAdComplete, OnAdIncomplete));
        return;
    }

    #region INTERSTITIAL



    private void HandleOnAdLoaded(object sender, EventArgs args)
    {
        _interstitialLoaded = true;
        requestingInterstitial = false;

        Debug.Log("Interstitial Loaded");
    }

    private void HandleOnAdOpened(object sender, EventArgs args)
    {


        OnInterstitialAdCallback();

    }

    private void OnInterstitialAdCallback()
    {


    }

    private void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("Interstitial failed to load");
        Debug.LogError(args.Message);

        // Releases any callback waiter and clears the pending flag, so the next
        // RequestInterstitial destroys this ad and builds a new one.
        InterstitialCallbackReceived = true;

        requestingInterstitial = false;
    }

    private void HandleOnAdClosed(object sender, EventArgs args)
    {
        // Requests the next interstitial so one can be ready for the next show.
        InterstitialCallbackReceived = true;

        RequestInterstitial();

    }

    private void HandleOnAdLeavingApplication(object sender, EventArgs args)
    {
        
    }

    #endregion

    #region REWARDED

    private void HandleRewardedLoaded(object sender, EventArgs args)
    {
        Debug.Log("Rewarded ad loaded.");
    }

    private void HandleRewardedStarted(object sender, EventArgs args)
    {
        OnAdStartedCallback();

    }

    /// <summary>
    /// Marks the attempt hidden and not completed, so a waiting ShowAdmobRewarded ends and runs the
    /// incomplete callback.
    /// </summary>
    private void HandleRewardedFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.LogError(args.Message);
        RewardedCompleted = false;
        RewardedHidden = true;
    }

    private void HandleRewardedCompleted(object sender, Reward args)
    {
        RewardedCompleted = true;
    }

    private void HandleRewardedClosed(object sender, EventArgs args)
    {
        RewardedHidden = true;
        AdRequest request = new AdRequest.Builder().Build();

        rewarded.LoadAd(request, adRewardedId);
    }

    IEnumerator ShowAdmobRewarded(Action OnAdComplete, Action OnAdIncomplete)
    {
        // If no ad is ready, it loads one and waits until it loads or a load failure marks it
        // hidden.
        if (!rewarded.IsLoaded())
        {
            AdRequest request = new AdRequest.Builder().Build();
            RewardedHidden = false;
            rewarded.LoadAd(request, adRewardedId);
            // A failed load marks the ad hidden.
            yield return new WaitUntil(() => rewarded.IsLoaded() || RewardedHidden);
        }
        // An ad that did not load is not shown and counts as closed unwatched.
        RewardedHidden = !rewarded.IsLoaded();
        RewardedCompleted = false;
        rewarded.Show();
        
        yield return new WaitUntil(() => RewardedHidden);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // The flag is read only after the three frame waits, so a reward event that arrives just
        // after the close event still counts.
        if (RewardedCompleted)
        {
            OnAdComplete();
        }
        else
        {
            OnAdIncomplete();
        }

        AdRequest reloadRequest = new AdRequest.Builder().Build();
        rewarded.LoadAd(reloadRequest, adRewardedId);

        // Cleared only after the callbacks have run, so ShowRewarded cannot start a second flow in
        // between.
        loadingRewarded = false;

    }

    #endregion

    /// <summary>
    /// An existing ad is kept when it is loaded or still loading. Otherwise it is destroyed and
    /// replaced by a new ad with fresh handlers. For example, after a failed load (not loaded, not
    /// requesting), the ad is rebuilt and loaded again.
    /// </summary>
    public void RequestInterstitial()
    {
        //El request no está hecho (current), no está el request cargado (loaded) y NO ESTÁ LA REQUEST HACIÉNDOSE (obg)
        if (interstitial != null)
        {
            if (!interstitial.IsLoaded() && !requestingInterstitial) //el && es NECESARIO, si es un OR siempre se activa!!
                interstitial.Destroy();
            else
            {
                Debug.Log("No hace falta apa;ao");
                return;
            }
        }

        interstitial = new InterstitialAd(adInterstitialId);
        // Called when an ad request has successfully loaded.
        interstitial.OnAdLoaded += HandleOnAdLoaded;
        // Called when an ad request failed to load.
        interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        // Called when an ad is shown.
        interstitial.OnAdOpening += HandleOnAdOpened;
        // Called when the ad is closed.
        interstitial.OnAdClosed += HandleOnAdClosed;
        // Called when the ad click caused the user to leave the application.
        interstitial.OnAdLeavingApplication += HandleOnAdLeavingApplication;

        // Both flags are set before LoadAd so that its events find them in a known state.
        _interstitialLoaded = false;

        requestingInterstitial = true;

        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);

    }

    void OnAdStartedCallback()
    {

    }

    /// <summary>
    /// True once Start has run; this does not wait for the SDK's own initialization.
    /// </summary>
    public bool IsInitialized()
    {
        return initialized;
    }
}
