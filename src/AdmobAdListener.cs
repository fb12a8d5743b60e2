/*
 * Wraps the Google Mobile Ads SDK for AdController: a top banner, a centered custom-size banner,
 * static and video interstitials, and the rewarded-video singleton. Start initializes the SDK with
 * AdConstants.admobAppID, registers the rewarded handlers once, and preloads the static
 * interstitial and the rewarded video. Show methods show an ad only if one is loaded, then clear
 * AdConstants.showAd so AdController stops trying other codes, and request a replacement. A
 * completed reward is routed back to the AdController on the object tagged "UI".
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;

public class AdmobAdListener : MonoBehaviour
{
    private BannerView bannerView;

    private BannerView customBannerView;

    /// <summary>
    /// Not assigned anywhere in this class.
    /// </summary>
    public AdRequest rewardedAdRequest;

    private InterstitialAd interstitialStatic;

    private InterstitialAd interstitialVideo;

    public RewardBasedVideoAd rewardBasedVideo;

    public delegate void LoadedBannerTrue();
    public static event LoadedBannerTrue OnLoadedBannerTrue;

    public delegate void LoadedBannerFalse();
    public static event LoadedBannerFalse OnLoadedBannerFalse;

    /// <summary>
    /// Shared position used for the standard banner; set to top-left in Start and on each banner
    /// request.
    /// </summary>
    public static AdPosition adposition;
    private void Awake()
    {

    }
    void Start()
    {
        // Keeps the listener, and the SDK objects it holds, alive across scene loads.
        DontDestroyOnLoad(this);

        MobileAds.SetiOSAppPauseOnBackground(true);
        // Uses AdConstants.admobAppID, so the configuration must already be loaded, which
        // AdloadPlistJsonData ensures by instantiating AdController only after assignment.
        MobileAds.Initialize(AdConstants.admobAppID);

        // Get singleton reward based video ad reference.
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;

        // RewardBasedVideoAd is a singleton, so handlers should only be registered once.
        this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        this.rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
        this.rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
        this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;

        // The video interstitial is not preloaded; its first ShowVideoAd call only starts a
        // request.
        this.RequestStaticAd(); //Request static and rewarded ads
        this.RequestAdmobRewardedAd();

        adposition = AdPosition.TopLeft; //Set Banner Ad position
    }
    private AdRequest CreateAdRequest()
    {
        // When the stored userConsent preference is 1 (the default), the request carries the extra
        // npa=1; otherwise a plain request is built.
        if (AdConstants.userConsentFunc())
        {
            return new AdRequest.Builder().AddExtra("npa", "1").Build();
        }
        else
        {
            return new AdRequest.Builder().Build();
        }
    }
    //Banner Ad
    public void RequestBannerAd()
    {
        adposition = AdPosition.TopLeft;
        // A new BannerView is created on each call, and the loaded handler is attached after
        // LoadAd is called.
        bannerView = new BannerView(AdConstants.admobBanner, AdSize.Banner, adposition);
        bannerView.LoadAd(CreateAdRequest());
        bannerView.OnAdLoaded += Banner_OnAdLoaded;
    }
    public void ShowBannerAd()
    {
        if (bannerView != null)
        {
            bannerView.Show();
            AnalyticsManager.Instance.adsServed("AM-BANNER");
        }
        else
        {
            // The first show call only creates and loads the banner, so the analytics event is
            // sent only on later calls once a view exists.
            RequestBannerAd();
        }
    }

    public void HideBannerAd()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }
    public void RequestCustomBannerAd()
    {
        // Quarter-screen size; for example, a 1080x1920 screen gives 270x480.
        AdSize size = new AdSize(Screen.width / 4, Screen.height / 4);
        customBannerView = new BannerView(AdConstants.admobBanner, size, AdPosition.Center);
        customBannerView.LoadAd(CreateAdRequest());
        customBannerView.OnAdLoaded += Banner_OnAdLoaded;
    }
    public void ShowCustomBannerAd()
    {
        if (customBannerView != null)
        {
            customBannerView.Show();
            AnalyticsManager.Instance.adsServed("AM-BANNER-C");
        }
        else
        {
            RequestCustomBannerAd();
        }
    }

    public void HideCustomBannerAd()
    {
        if (customBannerView != null)
        {
            customBannerView.Hide();
        }
    }
    void Banner_OnAdLoaded(object sender, EventArgs e)
    {//it fires events
        if (OnLoadedBannerTrue != null)
        {
            OnLoadedBannerTrue();
        }
    }
    private void RequestStaticAd()
    {
        // Destroys the previous interstitial before replacing it so that only one static
        // interstitial is held.
        if (interstitialStatic != null)
        {
            interstitialStatic.Destroy();
        }
        interstitialStatic = new InterstitialAd(AdConstants.admobStatic);
        interstitialStatic.OnAdClosed += Interstitial_OnAdLoaded;
        interstitialStatic.OnAdFailedToLoad += Interstitial_OnAdFailedToLoad;
        interstitialStatic.OnAdLoaded += Interstitial_OnAdLoaded;
        interstitialStatic.LoadAd(CreateAdRequest());
    }
    public void ShowStaticAd()
    {
        if ((interstitialStatic != null) && interstitialStatic.IsLoaded())
        {
            interstitialStatic.Show();
            AnalyticsManager.Instance.adsServed("AM-STATIC");
            AdConstants.showAd = false;
        }
        // Runs whether or not an ad was shown, so every call destroys the interstitial and
        // replaces it with a fresh request.
        RequestStaticAd();
    }

    private void RequestVideoAd()
    {
        if (interstitialVideo != null)
        {
            interstitialVideo.Destroy();
        }
        interstitialVideo = new InterstitialAd(AdConstants.admobVideo);
        interstitialVideo.OnAdClosed += Interstitial_OnAdLoaded;
        interstitialVideo.OnAdFailedToLoad += Interstitial_OnAdFailedToLoad;
        interstitialVideo.OnAdLoaded += Interstitial_OnAdLoaded;
        interstitialVideo.LoadAd(CreateAdRequest());
    }

    public void ShowVideoAd()
    {
        if ((interstitialVideo != null) && interstitialVideo.IsLoaded())
        {
            interstitialVideo.Show();
            AnalyticsManager.Instance.adsServed("AM-VIDEO");
            AdConstants.showAd = false;
        }
        RequestVideoAd();
    }

    private void Interstitial_OnAdLoaded(object sender, EventArgs e)
    {

    }
    void Interstitial_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
    }
    void Interstitial_OnAdClosed(object sender, EventArgs e)
    {
    }

    private void RequestAdmobRewardedAd()
    {
     // Request a rewarded video ad from the Google Mobile Ads SDK.
        rewardBasedVideo.LoadAd(CreateAdRequest(), AdConstants.admobRewarded);
    }

    public void ShowRewardedAd()
    {
        // When nothing is loaded, this starts a load and leaves showAd set, so DecideandCallAd
        // goes on to the next code, such as 20.
        if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
        {
            AdConstants.showAd = false;
            rewardBasedVideo.Show();
            AnalyticsManager.Instance.adsServed("AM-REWARDED");
        }
        else
        {
            RequestAdmobRewardedAd();
        }
    }

    /// <summary>
    /// Clearing isRewardedAd here makes ShowAd case 20 skip its no-reward path. The lookup requires
    /// an active object tagged "UI" with an AdController component.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        AdConstants.isRewardedAd = false;
        AdConstants.sawRewardedAd = true;
        Debug.Log("Admob ad reward given");
        GameObject.FindGameObjectWithTag("UI").GetComponent<AdController>().GaveReward();
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, EventArgs args)
    {
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
    }

    /// <summary>
    /// Reloads right after closing so a rewarded video can be ready for the next request.
    /// </summary>
    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        RequestAdmobRewardedAd();
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
    }
}
