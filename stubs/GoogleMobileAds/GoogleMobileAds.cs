// Stand-in for the Google Mobile Ads (AdMob) plug-in: loads make an ad ready, showing it raises the ad's events at once.
using System;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Bottom }

    public class AdSize
    {
        /// <summary>
        /// Width and height are dropped here, whereas the plug-in's AdSize keeps them for its Width
        /// and Height properties.
        /// </summary>
        public AdSize(int width, int height) { }
        AdSize(bool smart) { }
        public static readonly AdSize Banner = new AdSize(320, 50);
        public static readonly AdSize MediumRectangle = new AdSize(300, 250);
        public static readonly AdSize IABBanner = new AdSize(468, 60);
        public static readonly AdSize Leaderboard = new AdSize(728, 90);
        public static readonly AdSize SmartBanner = new AdSize(true);
    }

    public class AdRequest
    {
        AdRequest() { }
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class Reward : EventArgs { }

    public class AdFailedToLoadEventArgs : EventArgs { }

    /// <summary>Common load/show state of the three ad kinds.</summary>
    public abstract class AdMobAdBase
    {
        protected bool loaded;
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public bool IsLoaded() => loaded;

        protected void Load()
        {
            // Loading finishes inside the call, so OnAdLoaded or OnAdFailedToLoad fires before
            // LoadAd returns; the plug-in raises these events later, asynchronously.
            loaded = !AdSimulation.LoadFails;
            if (loaded) OnAdLoaded?.Invoke(this, EventArgs.Empty);
            else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs());
        }

        protected void Opening() => OnAdOpening?.Invoke(this, EventArgs.Empty);
        protected void Closed() => OnAdClosed?.Invoke(this, EventArgs.Empty);
    }

    public class BannerView : AdMobAdBase
    {
        bool shown;
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
        public void LoadAd(AdRequest request) => Load();

        public void Show()
        {
            if (!loaded || shown) return;
            shown = true;
            Console.WriteLine("Ad: AdMob banner shown");
        }

        public void Hide()
        {
            if (!shown) return;
            shown = false;
            Console.WriteLine("Ad: AdMob banner hidden");
        }
    }

    public class InterstitialAd : AdMobAdBase
    {
        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) => Load();

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("Ad: AdMob interstitial shown");
            // Opening and closing fire together inside Show, with no wait for the user to dismiss
            // the ad.
            Opening();
            Closed();
        }
    }

    public class RewardBasedVideoAd : AdMobAdBase
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        public event EventHandler<Reward> OnAdRewarded;
        RewardBasedVideoAd() { }
        public void LoadAd(AdRequest request, string adUnitId) => Load();

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("Ad: AdMob reward video shown");
            Opening();
            if (!AdSimulation.VideoClosedEarly) OnAdRewarded?.Invoke(this, new Reward());
            Closed();
        }
    }
}
