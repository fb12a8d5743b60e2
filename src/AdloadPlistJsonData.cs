/*
 * Reads the ad configuration during a loading screen, either from a bundled JSON TextAsset or from
 * a download that falls back to that asset. The parsed Ads object is copied into the AdConstants
 * statics, grouped as keys, priority strings, links and counts. After a short delay, the
 * AdController prefab is instantiated, the load source is reported, and the next scene in build
 * order starts loading. A waitForInternet flag plus a timeout ensures the configuration is applied
 * exactly once, whichever of the download or the timer finishes first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class AdloadPlistJsonData : MonoBehaviour
{
    public GameObject loadingCanvas;

    public TextAsset jsonfile;

    public string androidLinkJson;

    public TextAsset Iosjsonfile;

    public string iosLinkJson;

    public bool isLocalJson;

    private WWW www;

    private Ads adsObject;

    /// <summary>
    /// Written by checkInternetFile and read by AdController when it reports code 21.
    /// </summary>
    public static bool isInternetConnected = false;

    /// <summary>
    /// Records which source was used ("ONLINE" or "LOCAL") so it can be reported to analytics in
    /// PreGameDialogs.
    /// </summary>
    private string adstate = string.Empty;

    /// <summary>
    /// Guard that makes only the first of the download callback or the timeout apply a
    /// configuration.
    /// </summary>
    private bool waitForInternet;

    /// <summary>
    /// Seconds before PreGameDialogs runs; KeysAssignment sets it to 4 for local JSON and 2
    /// otherwise.
    /// </summary>
    private int waitForSceneLoad = 2;

    private int timeToWaitForLoading = 5;

    private void Awake()
    {
        loadingCanvas.SetActive(true);
    }
    private void OnHideUnity(bool isGameShown)
    {
        // Freezes game time while the game is reported hidden, and resumes it at normal speed when
        // shown.
        if (!isGameShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }
    private void Start()
    {
        if (isLocalJson)
        {
            adstate = "LOCAL";
            this.loadfromJson(jsonfile.text);
        }
        else
        {
            // The download starts here, and checkInternetFile later yields on this same request.
            this.www = new WWW(this.androidLinkJson);
            base.StartCoroutine(this.GetServerJson());//access the server json
            AdConstants.timeWhenLastAdShowed = (int)Time.realtimeSinceStartup;
        }
    }

    private IEnumerator GetServerJson()
    {
        waitForInternet = true;
        // If the download succeeds, its text is applied; if it errors, the bundled file is used.
        // Either path runs only while waitForInternet is still true.
        StartCoroutine(checkInternetFile(delegate (bool isConnected)
        {
            if (isConnected)
            {
                if (waitForInternet)
                {
                    if (www.text != null)
                    {
                        waitForInternet = false;
                        adstate = "ONLINE";
                        this.loadfromJson(this.www.text);
                    }
                    else
                    {
                        waitForInternet = false;
                        adstate = "LOCAL";
                        this.loadfromJson(this.jsonfile.text);
                        Debug.Log("state: " + adstate);
                    }
                }
            }
            else if (waitForInternet)
            {
                waitForInternet = false;
                adstate = "LOCAL";
                this.loadfromJson(this.jsonfile.text);
            }
        }));
        // Timeout: if the download has not answered within timeToWaitForLoading (5) seconds, the
        // local file is loaded here. A reply that arrives later finds the flag cleared and is
        // ignored.
        yield return new WaitForSeconds(timeToWaitForLoading);
        if (waitForInternet)
        {
            waitForInternet = false;
            adstate = "LOCAL";
            this.loadfromJson(this.jsonfile.text);
        }
    }

    private IEnumerator checkInternetFile(Action<bool> action)
    {
        // Waits for the same download started in Start; a non-null error is treated as having no
        // connection.
        yield return www;
        if (www.error != null)//No Internet
        {
            action(false);
            isInternetConnected = false;
        }
        else
        {//Internet available
            isInternetConnected = true;
            action(true);
        }
    }

    private void loadfromJson(string json)
    {
        // Fields missing from the JSON keep the initializers declared in Ads.
        this.adsObject = JsonUtility.FromJson<Ads>(json);
        this.KeysAssignment();
    }
    /// <summary>
    /// Assignment must complete before PreGameDialogs creates AdController, because the controller
    /// and its listeners read AdConstants (for example, the AdMob IDs in their Start methods).
    /// </summary>
    private void KeysAssignment()
    {
        AssignAdsKeys();
        AssignAdsPriority();
        AssignGameSpecs();
        AssignAdsSpecs();
        if (isLocalJson)
        {
            waitForSceneLoad = 4;
        }
        else
        {
            waitForSceneLoad = 2;
        }
        Invoke("PreGameDialogs", waitForSceneLoad);
    }
    private void PreGameDialogs()
    {
        Instantiate(Resources.Load("AdController"));
        AnalyticsManager.Instance.AdsLoadStatus(adstate);
        loadingCanvas.SetActive(false);
        // Assumes the next build index exists; the loader scene is expected to come right before
        // it.
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex + 1);
    }
    private void AssignGameSpecs()
    {
        AdConstants.packageName = adsObject.appLink;
        AdConstants.developerAccountLink = adsObject.accountLink;
        AdConstants.promotedGameLink = adsObject.promotedAppLink;
    }
    private void AssignAdsSpecs()
    {
        // int.Parse throws on a missing or non-numeric value, which stops KeysAssignment before
        // the scene change is scheduled.
        AdConstants.adAfterPlay = int.Parse(adsObject.adAfterPlay);
        AdConstants.timeToDelayAds = int.Parse(adsObject.TimetoDelayAdinSeconds);
        AdConstants.shouldBannerShowInMatch = int.Parse(adsObject.shouldbanneradshowinmatch);
        int value;
        // A count that is not an integer or is below 1 becomes 0. For example, "-2" or "abc" gives
        // 0, which ChangeState treats as never showing an ad for that state.
        if (int.TryParse(adsObject.mainmenucount, out value) && value >= 1)
        {
            AdConstants.mainmenucount = value;
        }
        else
        {
            AdConstants.mainmenucount = 0;
        }

        if (int.TryParse(adsObject.gameovercount, out value) && value >= 1)
        {
            AdConstants.gameovercount = value;
        }
        else
        {
            AdConstants.gameovercount = 0;
        }

        if (int.TryParse(adsObject.pausemenucount, out value) && value >= 1)
        {
            AdConstants.pausemenucount = value;
        }
        else
        {
            AdConstants.pausemenucount = 0;
        }

        if (int.TryParse(adsObject.onbecomeactivecount, out value) && value >= 1)
        {
            AdConstants.onbecomeactivecount = value;
        }
        else
        {
            AdConstants.onbecomeactivecount = 0;
        }

        if (int.TryParse(adsObject.onplayingcount, out value) && value >= 1)
        {
            AdConstants.onplayingcount = value;
        }
        else
        {
            AdConstants.onplayingcount = 0;
        }
    }
    private void AssignAdsPriority()
    {
        AdConstants.onBecomeActiveValues = adsObject.onBecomeActive;
        AdConstants.onGameoverValues = adsObject.onGameover;
        AdConstants.onHalfSummaryMenuValues = adsObject.onHalfSummaryMenu;
        AdConstants.onMainMenuValues = adsObject.onMainMenu;
        AdConstants.onPauseValues = adsObject.onPauseMenu;
        AdConstants.onPlayingValues = adsObject.onPlaying;
        AdConstants.onRewardedValues = adsObject.onRewarded;
        // Only the first character is used, so "12" gives 1. An empty string throws here.
        AdConstants.moreGamesPreferenceItem = int.Parse(adsObject.onMoreGames[0].ToString());

    }
    private void AssignAdsKeys()
    {
        AdConstants.admobAppID = adsObject.admobAppID;
        AdConstants.admobBanner = adsObject.admobBanner;
        AdConstants.admobRewarded = adsObject.admobRewarded;
        AdConstants.admobStatic = adsObject.admobStatic;
        AdConstants.admobVideo = adsObject.admobVideo;
        AdConstants.unityAppID = adsObject.unity_app_id;
        // The Unity placement IDs are fixed here rather than read from the JSON.
        AdConstants.unityVideoID = "video";
        AdConstants.unityRewardedVideoID = "rewardedVideo";
    }
}
