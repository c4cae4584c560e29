// Stand-in for the AdMob plug-in (GoogleMobileAds.Api): ads are always ready,
// a shown video plays to its end, and each prints one "ad: …" line for what the phone would show.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
        public static void SetApplicationVolume(float volume) { }
    }

    public class AdSize { public static readonly AdSize Banner = new AdSize(); }
    public enum AdPosition { Top, Bottom }

    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";
        public class Builder
        {
            public Builder AddTestDevice(string id) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs { public string Message; }
    public class Reward : EventArgs { }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public BannerView(string adUnitId, AdSize size, AdPosition position) { }
        /// <summary>
        /// Loading always succeeds without a network call and raises OnAdLoaded before LoadAd
        /// returns, and OnAdFailedToLoad is never raised; the real plug-in loads asynchronously and
        /// can fail.
        /// </summary>
        public void LoadAd(AdRequest request) { Console.WriteLine("ad: banner loaded"); OnAdLoaded?.Invoke(this, EventArgs.Empty); }
        public void Show() { Console.WriteLine("ad: banner shown"); }
        public void Hide() { Console.WriteLine("ad: banner hidden"); }
    }

    public class InterstitialAd
    {
        bool loaded;
        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) { loaded = true; }
        public bool IsLoaded() { return loaded; }
        public void Show() { loaded = false; Console.WriteLine("ad: interstitial shown"); }
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        bool loaded;
        public void LoadAd(AdRequest request, string adUnitId) { loaded = true; }
        public bool IsLoaded() { return loaded; }
        public void Show()
        {
            loaded = false;
            Console.WriteLine("ad: rewarded video finished");
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
