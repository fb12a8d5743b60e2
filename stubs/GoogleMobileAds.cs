// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): no network. A load succeeds on a later frame when the
// ad unit id is not empty and fails otherwise; a show of a loaded ad prints it and raises the SDK's events in order.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class MobileAds
    {
        public static void Initialize(string appId) { Console.WriteLine("AdMob: initialized " + appId); }

        public static void SetiOSAppPauseOnBackground(bool pause) { }
    }

    public class AdRequest
    {
        readonly Dictionary<string, string> extras;

        AdRequest(Dictionary<string, string> extras) { this.extras = extras; }

        public override string ToString() { return string.Join(",", extras.Select(e => e.Key + "=" + e.Value)); }

        public class Builder
        {
            readonly Dictionary<string, string> extras = new Dictionary<string, string>();

            public Builder AddExtra(string key, string value)
            {
                extras[key] = value;
                return this;
            }

            public AdRequest Build() { return new AdRequest(new Dictionary<string, string>(extras)); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        readonly int width, height;

        public AdSize(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public override string ToString() { return width + "x" + height; }
    }

    public enum AdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center
    }

    public class Reward : EventArgs { }

    public class AdFailedToLoadEventArgs : EventArgs { }

    /// <summary>
    /// The loading and events that the SDK's ad formats share.
    /// </summary>
    public abstract class AdFormat
    {
        bool loaded;

        internal AdFormat() { }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        public bool IsLoaded() { return loaded; }

        internal void Load(string what, string adUnitId, AdRequest request)
        {
            Console.WriteLine("AdMob: load " + what + " " + adUnitId + " [" + request + "]");
            Engine.After(0, delegate
            {
                loaded = !string.IsNullOrEmpty(adUnitId);
                if (loaded)
                {
                    OnAdLoaded?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs());
                }
            });
        }

        /// <summary>
        /// Opens a loaded ad; it is no longer loaded after.
        /// </summary>
        internal bool Open(string what)
        {
            if (!loaded)
            {
                return false;
            }
            loaded = false;
            Console.WriteLine("AdMob: show " + what);
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            return true;
        }

        internal void Close() { OnAdClosed?.Invoke(this, EventArgs.Empty); }
    }

    public class BannerView : AdFormat
    {
        readonly string adUnitId;
        readonly AdSize size;
        readonly AdPosition position;

        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
            this.adUnitId = adUnitId;
            this.size = size;
            this.position = position;
        }

        public void LoadAd(AdRequest request) { Load("banner " + size, adUnitId, request); }

        public void Show() { Console.WriteLine("AdMob: banner " + size + " shown at " + position); }

        public void Hide() { Console.WriteLine("AdMob: banner " + size + " hidden"); }
    }

    public class InterstitialAd : AdFormat
    {
        readonly string adUnitId;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request) { Load("interstitial", adUnitId, request); }

        public void Show()
        {
            if (Open("interstitial " + adUnitId))
            {
                Close();
            }
        }

        public void Destroy() { Console.WriteLine("AdMob: destroy interstitial " + adUnitId); }
    }

    public class RewardBasedVideoAd : AdFormat
    {
        static RewardBasedVideoAd instance;
        string adUnitId;

        RewardBasedVideoAd() { }

        public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            Load("rewarded video", adUnitId, request);
        }

        public void Show()
        {
            if (Open("rewarded video " + adUnitId))
            {
                OnAdStarted?.Invoke(this, EventArgs.Empty);
                OnAdRewarded?.Invoke(this, new Reward());
                Close();
            }
        }

        /// <summary>
        /// A new world gets a new singleton, with none of the old handlers.
        /// </summary>
        internal static void Reset() { instance = null; }
    }
}
