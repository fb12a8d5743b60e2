using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Sends the game's analytics events, one custom event per call.
/// </summary>
public class AnalyticsManager : GenericSingletonClass<AnalyticsManager>
{
    public enum levelState
    {
        LEVEL_ENDED,
        HIGH_LEVEL_ENDED
    }

    public enum rewardedstate
    {
        FREE_COINS
    }

    public void adsServed(string adType)
    {
        Analytics.CustomEvent("adsServed", new Dictionary<string, object> { { "type", adType } });
    }

    public void AdsLoadStatus(string status)
    {
        Analytics.CustomEvent("AdsLoadStatus", new Dictionary<string, object> { { "status", status } });
    }

    public void LevelStatus(levelState state, int level)
    {
        Analytics.CustomEvent(state.ToString(), new Dictionary<string, object> { { "level", level } });
    }

    public void characterDeath(int level, int character)
    {
        Analytics.CustomEvent("characterDeath", new Dictionary<string, object> { { "level", level }, { "character", character } });
    }

    public void rewarded_watch(rewardedstate state)
    {
        Analytics.CustomEvent("rewarded_watch", new Dictionary<string, object> { { "state", state.ToString() } });
    }

    public void rateus()
    {
        Analytics.CustomEvent("rateus", new Dictionary<string, object>());
    }
}
