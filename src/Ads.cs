/*
 * Serializable data model that JsonUtility fills from the ad configuration JSON. Numbers are kept
 * as strings and parsed by AdloadPlistJsonData, and each per-state value is a '+'-separated list
 * of codes that AdController.ShowAd tries in order. Keys missing from the JSON keep the defaults
 * declared here.
 */
using System;
using UnityEngine;

[Serializable]
public class Ads
{
    public string appLink = string.Empty;

    public string accountLink = string.Empty;

    public string promotedAppLink = string.Empty;

    public string Extras_key = "(0_off) (1_fb^s) (2_fb^v) (3_uni^v) (4_uni^r)";

    /// <summary>
    /// Parsed with int.Parse, so it must be numeric.
    /// </summary>
    public string adAfterPlay = "0";

    public string TimetoDelayAdinSeconds = "10";

    public string shouldbanneradshowinmatch = "1";

    /// <summary>
    /// The count strings are parsed with TryParse; a value below 1 or non-numeric turns that
    /// state's ads off.
    /// </summary>
    public string mainmenucount = "1";

    public string gameovercount = "1";

    public string pausemenucount = "1";

    public string onbecomeactivecount = "1";

    public string onplayingcount = "1";

    public string admobAppID = string.Empty;

    public string admobBanner = string.Empty;

    public string admobStatic = string.Empty;

    public string admobVideo = string.Empty;

    public string admobRewarded = string.Empty;

    public string unity_app_id = string.Empty;

    public string unity_skippable_video = string.Empty;

    public string unity_rewarded_video = string.Empty;

    public string onBecomeActive = "0";

    public string onGameover = "6+5+1+2+3+21";

    public string onHalfSummaryMenu = "6+5+1+2+3+21";

    public string onMainMenu = "1+2+3+21";

    public string onPauseMenu = "1+2+3+21";

    public string onPlaying = "0";

    /// <summary>
    /// The trailing 20 is the fallback that reports no reward when nothing earlier showed.
    /// </summary>
    public string onRewarded = "9+12+8+10+20";

    /// <summary>
    /// Only the first character is read, as the more-games choice 0, 1 or 2.
    /// </summary>
    public string onMoreGames = "1";
}
