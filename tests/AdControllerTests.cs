/*
 * Exercises AdController through the static AdConstants settings. Each test writes counters, IDs
 * or case lists to AdConstants, sets currentState and calls ChangeState through the State helper,
 * then checks the lines returned by Take() and the counters left behind. Take() is also called on
 * its own to drop earlier output, so the next Take() holds only what follows. The tests cover how
 * often a state tries an ad, which provider in a case list shows first, rewarded-video callbacks,
 * banner loading, disabled ads and consent, the more-games link, CheckIfInternet and the
 * AnalyticsManager singleton. Engine.Step() advances a frame wherever a requested ad must finish
 * loading.
 */
using UnityEngine;
using Xunit;

public class AdControllerTests : World
{
    /// <summary>
    /// ChangeState takes no argument, so the state reaches it only through the static
    /// AdConstants.currentState, which must be written before the call.
    /// </summary>
    void State(AdController ads, AdConstants.States state)
    {
        AdConstants.currentState = state;
        ads.ChangeState();
    }

    [Fact]
    public void StatesTryAnAdOnEveryNthCallAndHalfSummaryOnEveryCall()
    {
        AdController ads = Load();
        // With gameovercount 2 and the local count at 0, the first game-over call shows no ad and
        // the second shows the static AdMob ad. The main-menu call between them, with
        // mainmenucount 0, runs no case list, yet adAfterPlay must fall from 3 to 0 by then.
        AdConstants.gameovercount = 2;
        AdConstants.gameovercount_local = 0;
        AdConstants.mainmenucount = 0;
        AdConstants.adAfterPlay = 3;
        Take();

        State(ads, AdConstants.States.OnGameOver);
        State(ads, AdConstants.States.OnMainMenu);
        Assert.DoesNotContain("ad Case", Take());
        Assert.Equal(0, AdConstants.adAfterPlay);
        State(ads, AdConstants.States.OnGameOver);
        Assert.Contains("type=AM-STATIC", Take());

        // Half-summary calls run their case list on every call. Two calls give two "ad Case 6"
        // markers, so splitting on that marker gives three pieces, and adAfterPlay is reset to 0
        // again.
        AdConstants.adAfterPlay = 3;
        State(ads, AdConstants.States.OnHalfSummaryMenu);
        State(ads, AdConstants.States.OnHalfSummaryMenu);
        Assert.Equal(3, Take().Split("ad Case 6").Length);
        Assert.Equal(0, AdConstants.adAfterPlay);
    }

    [Fact]
    public void ChainStopsAtTheFirstProviderThatShowsAndSkipsThoseNotLoaded()
    {
        AdController ads = Load();
        Take();
        // The first pause call shows the static AdMob interstitial, destroys it and requests a new
        // one. The chain stops at the first ad shown, so no "ad Case 2" line follows.
        State(ads, AdConstants.States.OnPause);
        string printed = Take();
        Assert.Contains("type=AM-STATIC", printed);
        Assert.DoesNotContain("ad Case 2", printed);
        Assert.Contains("AdMob: load interstitial admob-static-placeholder", printed);
        Assert.Contains("AdMob: destroy interstitial admob-static-placeholder", printed);

        // The static ad is requested again but not loaded yet, and the video is first requested now: Unity's shows.
        State(ads, AdConstants.States.OnPause);
        printed = Take();
        Assert.Contains("type=UNITY-VIDEO", printed);
        Assert.Contains("AdMob: load interstitial admob-video-placeholder", printed);
        Assert.DoesNotContain("ad Case 21", printed);

        // One frame lets the video interstitial requested above finish loading. With the main-menu
        // list set to "2+21", the AdMob video is shown and then destroyed.
        Engine.Step();
        AdConstants.onMainMenuValues = "2+21";
        State(ads, AdConstants.States.OnMainMenu);
        printed = Take();
        Assert.Contains("type=AM-VIDEO", printed);
        Assert.Contains("AdMob: destroy interstitial admob-video-placeholder", printed);
        // With the Unity video ID emptied, the "7+3+21" list shows nothing and reports
        // NO-ADS-False. OnPlaying reports CASE-OFF.
        AdConstants.unityVideoID = string.Empty;
        AdConstants.onMainMenuValues = "7+3+21";
        State(ads, AdConstants.States.OnMainMenu);
        Assert.Contains("adsServed type=NO-ADS-False", Take());
        State(ads, AdConstants.States.OnPlaying);
        Assert.Contains("adsServed type=CASE-OFF", Take());
    }

    [Fact]
    public void RewardedVideoGivesTheRewardOnceOrFiresNoReward()
    {
        AdController ads = Load();
        // Counts calls of the two static callbacks. They are removed in finally, because static
        // delegates would otherwise stay attached for later tests.
        int rewards = 0, none = 0;
        AdController.rewardedVideoWatched rewarded = delegate { rewards++; };
        AdController.noRewardedVideo noReward = delegate { none++; };
        AdController.gaveRewardMethod += rewarded;
        AdController.noRewardedVideoMethod += noReward;
        try
        {
            // Offline, a rewarded request gives no reward and fires the no-reward callback once.
            Application.internetReachability = NetworkReachability.NotReachable;
            State(ads, AdConstants.States.OnRewarded);
            Assert.Equal((0, 1), (rewards, none));

            // Online, Unity's rewarded video shows first. The reward is given once, sawRewardedAd
            // stays false and AdMob's rewarded ad is never reached.
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Take();
            State(ads, AdConstants.States.OnRewarded);
            Assert.Equal((1, 1), (rewards, none));
            Assert.False(AdConstants.sawRewardedAd);
            Assert.DoesNotContain("AM-REWARDED", Take());

            // An empty Unity rewarded ID makes the chain fall through to AdMob's rewarded ad,
            // which also gives the reward.
            AdConstants.unityRewardedVideoID = string.Empty;
            State(ads, AdConstants.States.OnRewarded);
            Assert.Equal((2, 1), (rewards, none));
            Assert.Contains("type=AM-REWARDED", Take());

            // Nothing is loaded until the next frame.
            State(ads, AdConstants.States.OnRewarded);
            Assert.Equal((2, 2), (rewards, none));

            // Even after a frame, the "8+20" list produces no ad, so only the no-reward count
            // rises, to 3.
            Engine.Step();
            AdConstants.onRewardedValues = "8+20";
            State(ads, AdConstants.States.OnRewarded);
            Assert.Equal((2, 3), (rewards, none));
        }
        finally
        {
            AdController.gaveRewardMethod -= rewarded;
            AdController.noRewardedVideoMethod -= noReward;
        }
    }

    [Fact]
    public void BannersAreRequestedFirstThenShownAndHidden()
    {
        AdController ads = Load();
        int loaded = 0;
        // OnLoadedBannerTrue is a static event, so the handler is removed in finally.
        AdmobAdListener.LoadedBannerTrue onLoaded = delegate { loaded++; };
        AdmobAdListener.OnLoadedBannerTrue += onLoaded;
        try
        {
            // With shouldBannerShowInMatch at 0, ShowBannerAd logs nothing about banners.
            AdConstants.shouldBannerShowInMatch = 0;
            Take();
            ads.ShowBannerAd();
            Assert.DoesNotContain("banner", Take());

            // With 1, the first call only requests the 320x50 banner. It reports loaded after one
            // frame, and later calls show it and hide it.
            AdConstants.shouldBannerShowInMatch = 1;
            ads.ShowBannerAd();
            Assert.Contains("AdMob: load banner 320x50", Take());
            Engine.Step();
            Assert.Equal(1, loaded);
            ads.ShowBannerAd();
            ads.HideBannerAd();
            // The 270x480 banner follows the same order: the first call requests it, and after a
            // frame it is shown at Center and then hidden, raising the loaded count to 2.
            ads.showNativeBannerAd();
            Engine.Step();
            ads.showNativeBannerAd();
            ads.hideNativeBannerAd();
            string printed = Take();
            Assert.Contains("AdMob: banner 320x50 shown", printed);
            Assert.Contains("AdMob: banner 320x50 hidden", printed);
            Assert.Contains("AdMob: load banner 270x480", printed);
            Assert.Contains("AdMob: banner 270x480 shown at Center", printed);
            Assert.Contains("AdMob: banner 270x480 hidden", printed);
            Assert.Equal(2, loaded);
        }
        finally
        {
            AdmobAdListener.OnLoadedBannerTrue -= onLoaded;
        }
    }

    [Fact]
    public void DisabledAdsShowOnlyRewardedAndMoreGamesAndRequestsFollowConsent()
    {
        AdController ads = Load();
        // Load() already requests the static interstitial with the npa=1 marker. Setting
        // userConsent to 0 later gives an empty marker on the banner request.
        Assert.Contains("AdMob: load interstitial admob-static-placeholder [npa=1]", Take());
        // disableAds stores 0 under ADS_KEY. After that, game-over, pause and banner calls log no
        // AdMob line.
        AdConstants.disableAds();
        Assert.Equal(0, PlayerPrefs.GetInt("ADS_KEY", 1));
        State(ads, AdConstants.States.OnGameOver);
        State(ads, AdConstants.States.OnPause);
        AdConstants.shouldBannerShowInMatch = 1;
        ads.ShowBannerAd();
        Assert.DoesNotContain("AdMob", Take());

        // Rewarded requests still run with ads disabled and are served by Unity's rewarded video.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        State(ads, AdConstants.States.OnRewarded);
        Assert.Contains("type=UNITY-REWARDED", Take());

        PlayerPrefs.SetInt("userConsent", 0);
        ads.RequestBannerAd();
        Assert.Contains("AdMob: load banner 320x50 admob-banner-placeholder []", Take());
    }

    [Fact]
    public void MoreGamesOpensTheConfiguredLinkEvenWithAdsDisabled()
    {
        AdController ads = Load();
        AdConstants.disableAds();
        Take();
        // These are three more-games calls with ads disabled: the state change and MoreGames with
        // preference items 2 and 0. Between them they open exactly two links, the developer page
        // and the promoted game, so splitting on "OpenURL" gives three pieces.
        State(ads, AdConstants.States.OnMoreGames);
        AdConstants.moreGamesPreferenceItem = 2;
        ads.MoreGames();
        AdConstants.moreGamesPreferenceItem = 0;
        ads.MoreGames();
        string printed = Take();
        Assert.Contains("OpenURL: https://example.com/developer", printed);
        Assert.Contains("OpenURL: https://example.com/promoted-game", printed);
        Assert.Equal(3, printed.Split("OpenURL").Length);
    }

    [Fact]
    public void CheckIfInternetHidesItsObjectWhenOffline()
    {
        // CheckIfInternet leaves its object active while online.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        GameObject online = new GameObject();
        online.AddComponent<CheckIfInternet>();
        Assert.True(online.activeSelf);

        Application.internetReachability = NetworkReachability.NotReachable;
        // Toggling the object off and on makes the existing component react to the offline state,
        // and it deactivates the object.
        online.SetActive(false);
        online.SetActive(true);
        Assert.False(online.activeSelf);
    }

    [Fact]
    public void SingletonIsFoundOrMadeKeptAcrossScenesAndNotDuplicated()
    {
        // With no existing object, Instance makes a GameObject named "AnalyticsManager" and
        // returns that same instance afterwards.
        AnalyticsManager made = AnalyticsManager.Instance;
        Assert.Equal("AnalyticsManager", made.gameObject.name);
        Assert.Same(made, AnalyticsManager.Instance);

        // A second component is added and a scene load runs. After one frame, the first object
        // survives the load and the second is destroyed. Unity's bool conversion reports a
        // destroyed object as false.
        GameObject second = new GameObject();
        second.AddComponent<AnalyticsManager>();
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(1);
        Engine.Step();
        Assert.True(made);
        Assert.False(second);

        // When a component already exists on an object, Instance must return it rather than make a
        // new one.
        Engine.Reset();
        GameObject existing = new GameObject();
        existing.SetActive(false);
        AnalyticsManager found = existing.AddComponent<AnalyticsManager>();
        existing.SetActive(true);
        Assert.Same(found, AnalyticsManager.Instance);

        // Another script's Awake on the same object reads Instance before the singleton's own Awake.
        Engine.Reset();
        // Both components are added while the object is inactive, so their Awake calls wait for
        // SetActive(true). The singleton's own Awake must then keep the instance that Instance
        // already returned, not destroy it.
        GameObject early = new GameObject();
        early.SetActive(false);
        early.AddComponent<ReadsTheSingletonInAwake>();
        AnalyticsManager awoken = early.AddComponent<AnalyticsManager>();
        early.SetActive(true);
        Engine.Step();
        Assert.True(awoken);
        Assert.Same(awoken, AnalyticsManager.Instance);
    }

    /// <summary>
    /// Fails the test if Instance is null when this component wakes.
    /// </summary>
    class ReadsTheSingletonInAwake : MonoBehaviour
    {
        void Awake() { Assert.NotNull(AnalyticsManager.Instance); }
    }
}
