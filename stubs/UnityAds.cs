// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements) and the UnityEngine.Monetization namespace: no network;
// a placement is ready once the SDK is initialized with a game id, and a show prints the ad and reports it finished.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static string gameId;

        public static void Initialize(string gameId)
        {
            Advertisement.gameId = gameId;
            Console.WriteLine("UnityAds: initialized " + gameId);
        }

        public static bool IsReady(string placementId)
        {
            return !string.IsNullOrEmpty(gameId) && !string.IsNullOrEmpty(placementId);
        }

        public static void Show(string placementId) { Show(placementId, null); }

        public static void Show(string placementId, ShowOptions options)
        {
            bool ready = IsReady(placementId);
            if (ready)
            {
                Console.WriteLine("UnityAds: show " + placementId);
            }
            options?.resultCallback?.Invoke(ready ? ShowResult.Finished : ShowResult.Failed);
        }

        internal static void Reset() { gameId = null; }
    }
}

namespace UnityEngine.Monetization
{
    /// <summary>
    /// The namespace is imported by AdController.cs; nothing in it is used.
    /// </summary>
    public class Placeholder { }
}
