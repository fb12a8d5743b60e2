/*
 * AdConstants holds static configuration, counters and flags shared across scenes, and
 * AdController turns a game moment into ad calls. Callers set AdConstants.currentState and then
 * call ChangeState, which gates on rewarded availability or the stored ads switch, applies a
 * per-state frequency counter, and passes that state's '+'-separated code string to
 * DecideandCallAd. Each code goes to ShowAd, which dispatches to the AdMob or Unity listener on
 * the same GameObject. The AdMob show methods clear showAd when an ad actually shows, which stops
 * the remaining codes from being tried.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Monetization;

public class AdConstants
{
    /// <summary>
    /// Read by ChangeState to choose the gate, counter and code string, so it must be assigned
    /// before each ChangeState call.
    /// </summary>
    public static States currentState;

    /// <summary>
    /// Reset to 0 by ChangeState on the game-over and half-summary states.
    /// </summary>
    public static int adAfterPlay = 0;

    /// <summary>
    /// The *_local fields are running tallies that ChangeState increments per state and tests
    /// against the matching interval field without the suffix.
    /// </summary>
    public static int mainmenucount_local = 0;

    public static int gameovercount_local = 0;

    public static int pausemenucount_local = 0;

    public static int onbecomeactivecount_local = 0;

    public static int onplayingcount_local = 0;

    /// <summary>
    /// The interval fields are set by AdloadPlistJsonData to a value of 1 or more, or to 0, which
    /// makes ChangeState skip that state entirely.
    /// </summary>
    public static int mainmenucount = 0;

    public static int gameovercount = 0;

    public static int pausemenucount = 0;

    public static int onbecomeactivecount = 0;

    public static int onplayingcount = 0;

    public static int timeWhenLastAdShowed = 0;

    public static string admobAppID = string.Empty;

    public static string admobBanner = string.Empty;

    public static string admobStatic = string.Empty;

    public static string admobVideo = string.Empty;

    public static string admobRewarded = string.Empty;

    /// <summary>
    /// Replaced by AssignAdsKeys once the configuration JSON is loaded.
    /// </summary>
    public static string unityAppID = "YOUR_UNITY_GAME_ID";

    public static string unityVideoID = "video";

    public static string unityRewardedVideoID = "rewardedVideo";

    public static string packageName = string.Empty;

    public static float timeToDelayAds = 5.0f;

    public static string promotedGameLink = string.Empty;

    public static string developerAccountLink = string.Empty;

    public static bool isfirstTime = true;

    public static bool userConsent = true;

    public static string onBecomeActiveValues = string.Empty;

    public static string onMainMenuValues = string.Empty;

    public static string onPlayingValues = string.Empty;

    public static string onPauseValues = string.Empty;

    public static string onHalfSummaryMenuValues = string.Empty;

    public static string onGameoverValues = string.Empty;

    public static string onRewardedValues = string.Empty;

    public static string onMoreGamesValues = string.Empty;

    public static int moreGamesPreferenceItem = 0;

    /// <summary>
    /// Set to true at the start of each ChangeState and cleared once an ad shows, so
    /// DecideandCallAd stops trying further codes.
    /// </summary>
    public static bool showAd = false;

    /// <summary>
    /// Set for the rewarded flow; the reward handler and ShowAd case 20 clear it.
    /// </summary>
    public static bool isRewardedAd = false;

    public static bool sawRewardedAd = false;

    public static int shouldBannerShowInMatch = 1;

    public static bool shouldBannerAdDisplay = true;

    /// <summary>
    /// OnHalfSummaryMenu and OnRewarded have no frequency counter, and Default matches no case in
    /// ChangeState, so it does nothing beyond setting showAd.
    /// </summary>
    public enum States
    {
        OnGameOver,
        OnPlaying,
        OnBecomeActive,
        OnPause,
        OnMainMenu,
        OnMoreGames,
        OnHalfSummaryMenu,
        Default,
        OnRewarded
    }

    public static bool userConsentFunc()
    {
       // A missing key reads as 1, so consent counts as given until it is stored as another value.
       return PlayerPrefs.GetInt("userConsent", 1) == 1;
    }

    public static bool shouldDisplayAds()
    {
        // A missing key counts as enabled, and disableAds writes 0, which turns off every
        // non-rewarded, non-more-games ad in ChangeState as well as the banner.
        return PlayerPrefs.GetInt("ADS_KEY", 1) == 1;
    }

    public static void disableAds()
    {
        PlayerPrefs.SetInt("ADS_KEY", 0);
        PlayerPrefs.Save();
    }
}

public class AdController : MonoBehaviour
{
    private UnityAdListener unityAds;

    private AdmobAdListener admobAds;

    private WWW www;

    public delegate void rewardedVideoWatched();
    public static event rewardedVideoWatched gaveRewardMethod;

    public delegate void noRewardedVideo();
    public static event noRewardedVideo noRewardedVideoMethod;

    private void Awake()
    {
        // Keeps the controller, and the push-notification child parented below, alive across scene
        // loads.
        DontDestroyOnLoad(this);
        GameObject newObj = (GameObject)Instantiate(Resources.Load("PushNotification")); //creates pushnotification as a child object
        newObj.transform.parent = transform;
    }
    private void Start()
    {
        // Both listeners must sit on this same GameObject, because GetComponent returns null
        // otherwise and every later call on them would fail.
        unityAds = GetComponent<UnityAdListener>(); //gameobject of unityads ADScontroller
        admobAds = GetComponent<AdmobAdListener>(); //gameobject of Admob ADScontroller
    }
    private IEnumerator Hold()
    {
        yield return new WaitForSeconds(2);
    }
    /// <summary>
    /// The rewarded state is checked against real availability rather than the ads switch, so
    /// rewarded videos still work after disableAds, and more-games always proceeds.
    /// </summary>
    public void ChangeState()
    {//Function called from different places to load ads
        if (AdConstants.currentState == AdConstants.States.OnRewarded)
        {
            if (!isRewardedVideoAvailable())
            {
                NoRewardedAdAvailable();
                return;
            }
        }
        else if (AdConstants.currentState != AdConstants.States.OnMoreGames)
        {
            if (!AdConstants.shouldDisplayAds())
            {
                return;
            }
        }
        AdConstants.showAd = true;
        if (AdConstants.currentState == AdConstants.States.OnHalfSummaryMenu || AdConstants.currentState == AdConstants.States.OnGameOver)
        {
            AdConstants.adAfterPlay = 0;
        }
        switch (AdConstants.currentState)
        {
            case AdConstants.States.OnGameOver:
                // With gameovercount = 3, the local tally goes 1, 2, 3 and only the third, sixth
                // and later multiples show an ad. The > 0 check also prevents a modulo by zero.
                if (AdConstants.gameovercount > 0)
                {
                    AdConstants.gameovercount_local++;
                    if (AdConstants.gameovercount_local % AdConstants.gameovercount == 0)
                    {
                        DecideAd(AdConstants.onGameoverValues);
                    }
                }
                break;
            case AdConstants.States.OnHalfSummaryMenu:
                // Runs on every call with no counter.
                DecideAd(AdConstants.onHalfSummaryMenuValues);
                break;
            case AdConstants.States.OnPause:
                if (AdConstants.pausemenucount > 0)
                {
                    AdConstants.pausemenucount_local++;
                    if (AdConstants.pausemenucount_local % AdConstants.pausemenucount == 0)
                    {
                        DecideAd(AdConstants.onPauseValues);
                    }
                }

                break;
            case AdConstants.States.OnPlaying:
                if (AdConstants.onplayingcount > 0)
                {
                    AdConstants.onplayingcount_local++;
                    if (AdConstants.onplayingcount_local % AdConstants.onplayingcount == 0)
                    {
                        DecideAd(AdConstants.onPlayingValues);
                    }
                }
                break;
            case AdConstants.States.OnMainMenu:
                if (AdConstants.mainmenucount > 0)
                {
                    AdConstants.mainmenucount_local++;
                    if (AdConstants.mainmenucount_local % AdConstants.mainmenucount == 0)
                    {
                        DecideAd(AdConstants.onMainMenuValues);
                    }
                }
                break;
            case AdConstants.States.OnBecomeActive:
                if (AdConstants.onbecomeactivecount > 0)
                {
                    AdConstants.onbecomeactivecount_local++;
                    if (AdConstants.onbecomeactivecount_local % AdConstants.onbecomeactivecount == 0)
                    {
                        DecideAd(AdConstants.onBecomeActiveValues);
                    }
                }
                break;
            case AdConstants.States.OnRewarded:
                // Marks the rewarded flow so that ShowAd case 20 can tell whether an earlier code
                // already handled it.
                AdConstants.isRewardedAd = true;
                DecideAd(AdConstants.onRewardedValues);
                break;
            case AdConstants.States.OnMoreGames:
                MoreGames();
                break;
        }


    }
    private void DecideAd(string value)
    {
        DecideandCallAd(value);
    }

    public void MoreGames()
    {
        ShowMoreGames();
    }
    public void RequestBannerAd()
    {
        admobAds.RequestBannerAd();
    }

    public void ShowBannerAd()
    {
        if (AdConstants.shouldDisplayAds() && AdConstants.shouldBannerShowInMatch == 1)
        {
            admobAds.ShowBannerAd();
        }
    }

    public void HideBannerAd()
    {
        admobAds.HideBannerAd();
    }

    //for other banner
    public void LoadOtherBannerAd()
    {

    }

    public void ShowOtherBannerAd()
    {

    }
    public void HideOtherBannerAd()
    {

    }

    //for native adsz
    public void showNativeBannerAd()
    {
        admobAds.ShowCustomBannerAd();
    }
    public void hideNativeBannerAd()
    {
        admobAds.HideCustomBannerAd();
    }
    public void ShowMoreGames()
    {
        switch (AdConstants.moreGamesPreferenceItem)
        {
            case 0:
                break;
            case 1:
                Application.OpenURL(AdConstants.developerAccountLink);
                break;
            case 2:
                Application.OpenURL(AdConstants.promotedGameLink);
                break;
        }
    }
    /// <summary>
    /// Codes run left to right while showAd stays true. With "1+2+3+21", a loaded AdMob static
    /// interstitial shows and clears showAd, so 2, 3 and 21 are skipped; otherwise the next code is
    /// tried. int.Parse throws on an empty or non-numeric piece, so an unloaded (empty) value
    /// string raises an exception.
    /// </summary>
    public void DecideandCallAd(string value)
    {
        string[] splittedStrings = value.Split('+');
        for (int i = 0; i < splittedStrings.Length; i++)
        {
            if (AdConstants.showAd)
            {
                this.ShowAd(int.Parse(splittedStrings[i]));
            }
        }
    }

    public void ShowAd(int value)
    {
        Debug.Log("ad Case " + value);
        // Codes with no case here, such as 5, 6, 8 or 10 in the default strings, fall through and
        // do nothing.
        switch (value)
        {
            case 0: AnalyticsManager.Instance.adsServed("CASE-OFF"); break;
            case 1: admobAds.ShowStaticAd(); break;
            case 2: admobAds.ShowVideoAd(); break;
            case 3: unityAds.ShowVideoAd(); break;
            case 9: unityAds.ShowRewardedVideoAd(); break;
            case 12: admobAds.ShowRewardedAd(); break;
            case 20://used for rewarded video adsz
                // Reached only if no earlier rewarded code cleared showAd. If the reward handler
                // has not cleared isRewardedAd, the player is told that no reward was available.
                if (AdConstants.isRewardedAd)
                {
                    AdConstants.isRewardedAd = false;
                    AdConstants.showAd = false;
                    NoRewardedAdAvailable();
                }
                break;
            // Logs a no-ad result tagged with the connectivity result found while loading the
            // configuration.
            case 21: AnalyticsManager.Instance.adsServed("NO-ADS-" + AdloadPlistJsonData.isInternetConnected); break;
            case 50: break;
        }
    }

    private IEnumerator checkInternetFile(Action<bool> action)
    {
        www = new WWW("https://www.google.com");
        yield return www;
        if (www.error != null)//No Internet
        {
            action(false);
        }
        else
        {//Internet available
            action(true);
        }
    }
    /// <summary>
    /// Records the analytics event first, then raises noRewardedVideoMethod only if it has
    /// subscribers.
    /// </summary>
    public void NoRewardedAdAvailable()
    {
        AnalyticsManager.Instance.adsServed("NO-REWARDED");
        if (noRewardedVideoMethod != null)
        {
            noRewardedVideoMethod();
        }
    }
    /// <summary>
    /// Called by the AdMob reward handler; subscribers grant the reward, and then the seen flag is
    /// cleared.
    /// </summary>
    public void GaveReward()
    {
        if (gaveRewardMethod != null)
        {
            gaveRewardMethod();
        }
        AdConstants.sawRewardedAd = false;
    }

    /// <summary>
    /// The device must report some reachability, and then either the Unity rewarded placement or
    /// the AdMob rewarded video counts as ready. It relies on admobAds.rewardBasedVideo, which is
    /// assigned in AdmobAdListener.Start.
    /// </summary>
    public bool isRewardedVideoAvailable()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        else
        {
            if (Advertisement.IsReady(AdConstants.unityRewardedVideoID) || admobAds.rewardBasedVideo.IsLoaded())
            {
                return true;
            }
            else
                return false;
        }
    }
}
