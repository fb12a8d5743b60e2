using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Wraps the Unity Ads video and rewarded video. It sits beside AdmobAdListener on the AdController object.
/// </summary>
public class UnityAdListener : MonoBehaviour
{
    void Start()
    {
        Advertisement.Initialize(AdConstants.unityAppID);
    }

    /// <summary>
    /// Shows only when ready; otherwise showAd stays set and the chain goes on.
    /// </summary>
    public void ShowVideoAd()
    {
        if (Advertisement.IsReady(AdConstants.unityVideoID))
        {
            Advertisement.Show(AdConstants.unityVideoID);
            AnalyticsManager.Instance.adsServed("UNITY-VIDEO");
            AdConstants.showAd = false;
        }
    }

    public void ShowRewardedVideoAd()
    {
        if (Advertisement.IsReady(AdConstants.unityRewardedVideoID))
        {
            AdConstants.showAd = false;
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show(AdConstants.unityRewardedVideoID, options);
            AnalyticsManager.Instance.adsServed("UNITY-REWARDED");
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            AdConstants.isRewardedAd = false;
            AdConstants.sawRewardedAd = true;
            GameObject.FindGameObjectWithTag("UI").GetComponent<AdController>().GaveReward();
        }
    }
}
