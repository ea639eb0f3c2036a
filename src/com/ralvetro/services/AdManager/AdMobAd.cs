using UnityEngine;
using GoogleMobileAds.Api;

namespace com.ralvetro.services.AdManager
{
    public class AdMobAd : AdNetwork, IBannerAd, IInterstitialAd, IRewardVideoAd
    {
        [SerializeField] private AdNetworkName networkName;
        [SerializeField] private Id bannerAdId;
        [SerializeField] private Id interstitialAdId;
        [SerializeField] private Id rewardAdId;
        [SerializeField] private bool enable = true;

        [SerializeField] private AdMobAdSize adSize = AdMobAdSize.SmartBanner;
        [SerializeField] private CustomAdMobAdSize customAdSize;
        [SerializeField] private AdPosition adPosition = AdPosition.Bottom;
        [SerializeField] private float _interstitialRequestDelay;
        [SerializeField] private float _rewardVideoRequestDelay;
        private BannerView bannerView;
        private InterstitialAd interstitial;
        private RewardBasedVideoAd rewardBasedVideoAd;
        private AdSize _adSize;
        private bool rewardBasedEventHandlersSet;
        private bool isRewarded;
        private bool isRegisteredEvents;

        public enum AdMobAdSize
        {
            Banner,
            MediumRectangle,
            IABBanner,
            Leaderboard,
            SmartBanner,
            Custom
        }

        [System.Serializable]
        public class CustomAdMobAdSize
        {
            [SerializeField] int width;
            [SerializeField] int height;

            public int Width
            {
                get { return width; }
            }

            public int Height
            {
                get { return height; }
            }
        }

        public override AdNetworkName NetworkName
        {
            get { return networkName; }
        }

        public bool IsAvailableRewardVideo
        {
            get
            {
                if (enable && rewardBasedVideoAd.IsLoaded())
                    return true;

                InitializeRewardVideo();

                DebugLog.Print("AdMob reward not available");

                return false;
            }
        }

        public bool IsAvailableInterstitial
        {
            get
            {
                if (enable && interstitial.IsLoaded())
                    return true;

                FetchInterstitial();

                DebugLog.Print("AdMob interstitial not available");

                return false;
            }
        }

        public override void InitializeSdk()
        {
        }

        #region BANNER

        public void InitializeBanner()
        {
            if (enable)
            {
                _adSize = GetAdSize(adSize);

                bannerView = new BannerView(bannerAdId.GetPlatformBasedId(), _adSize, adPosition);

#if UNITY_EDITOR
                AdRequest request = new AdRequest.Builder().Build();
#else
                AdRequest request = new AdRequest.Builder().Build();
#endif
                bannerView.LoadAd(request);
            }
        }

        #endregion

        #region INTERSTITIAL

        public void FetchInterstitial()
        {
            if (enable)
            {
                // Initialize an InterstitialAd.
                interstitial = new InterstitialAd(interstitialAdId.GetPlatformBasedId());
                // Events registered once go on each new interstitial too.
                if (isRegisteredEvents)
                {
                    interstitial.OnAdClosed += OnInterstitialAdClosed;
                    interstitial.OnAdFailedToLoad += OnInterstitialAdFailedToLoad;
                    interstitial.OnAdOpening += OnInterstitialAdOpening;
                }

                // Load the interstitial with the request.
                AdRequest request;
            
#if UNITY_EDITOR
                request = new AdRequest.Builder().Build();
#else
                request = new AdRequest.Builder().Build();
#endif
                    
                interstitial.LoadAd(request);
                DebugLog.Print("AdMob interstitial requesting..");
            }
        }

        public bool ShowBanner()
        {
            if (enable && bannerView != null)
            {
                bannerView.Show();
                DebugLog.Print(networkName, AdType.Banner, DebugLog.BANNER_SHOWN);
                return true;
            }
            else
            {
                DebugLog.Print(networkName, AdType.Banner, DebugLog.BANNER_NOT_AVAILABLE);
                return false;
            }
        }

        public void HideBanner()
        {
            if (bannerView != null)
            {
                DebugLog.Print("AdMob banner going to hide..");
                bannerView.Hide();
            }
        }

        public bool ShowInterstitial()
        {
            if (IsAvailableInterstitial)
            {
                interstitial.Show();
                DebugLog.Print(networkName, AdType.Interstitial, DebugLog.INTERSTITIAL_SHOWN);
                return true;
            }
            else
            {
                DebugLog.Print(networkName,
                    AdType.Interstitial, DebugLog.INTERSTITIAL_NOT_AVAILABLE);
                return false;
            }
        }

        #endregion


        #region REWARD


        public void InitializeRewardVideo()
        {
            if (enable)
            {
                rewardBasedVideoAd = RewardBasedVideoAd.Instance;

#if UNITY_EDITOR
                AdRequest request = new AdRequest.Builder().Build();
#else
                AdRequest request = new AdRequest.Builder().Build();
#endif
                rewardBasedVideoAd.LoadAd(request, rewardAdId.GetPlatformBasedId());
                DebugLog.Print("AdMob reward video requesting..");
            }
        }

        public bool ShowRewardVideo()
        {
            if (IsAvailableRewardVideo)
            {
                rewardBasedVideoAd.Show();
                rewardBasedEventHandlersSet = false;
                DebugLog.Print(networkName, AdType.RewardVideo, DebugLog.VIDEO_SHOWN);
                return true;
            }
            else
            {
                DebugLog.Print(networkName, AdType.RewardVideo, DebugLog.VIDEO_NOT_AVAILABLE);
                return false;
            }
        }


        #endregion

        private AdSize GetAdSize(AdMobAdSize adSize)
        {
            switch (adSize)
            {
                case AdMobAdSize.Banner:
                    return AdSize.Banner;

                case AdMobAdSize.MediumRectangle:
                    return AdSize.MediumRectangle;

                case AdMobAdSize.IABBanner:
                    return AdSize.IABBanner;

                case AdMobAdSize.Leaderboard:
                    return AdSize.Leaderboard;

                case AdMobAdSize.SmartBanner:
                    return AdSize.SmartBanner;

                case AdMobAdSize.Custom:
                    return new AdSize(customAdSize.Width, customAdSize.Height);
            }

            return null;
        }


        #region EVENT

        public override void RegisterEvents()
        {
            if (isRegisteredEvents == false)
            {
                isRegisteredEvents = true;

                #region INTERSTITIAL

                DebugLog.Print("AdMob registering events..");

                DebugLog.Print("AdMob interstitial events registering.. " + interstitial);
                if (interstitial != null)
                {
                    interstitial.OnAdClosed += OnInterstitialAdClosed;
                    interstitial.OnAdFailedToLoad += OnInterstitialAdFailedToLoad;
                    interstitial.OnAdOpening += OnInterstitialAdOpening;
                }

                #endregion

                #region REWARD

                DebugLog.Print("AdMob reward events registering.. " + rewardBasedVideoAd);
                if (rewardBasedVideoAd != null)
                {
                    rewardBasedVideoAd.OnAdClosed += OnRewardAdClosed;
                    rewardBasedVideoAd.OnAdOpening += OnRewardAdOpening;
                    rewardBasedVideoAd.OnAdFailedToLoad += OnRewardAdFailedToLoad;
                    rewardBasedVideoAd.OnAdRewarded += OnAdRewarded;
                    rewardBasedVideoAd.OnAdLoaded += OnAdLoaded;
                }

                #endregion
            }
            else
            {
                DebugLog.Print("Duplicate event register call for AdMob. Ignoring..");
            }
        }

        #region REWARD

        private void OnRewardAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
        {
            AdManager.OnAdFailedToLoad(this, AdType.RewardVideo);
            DebugLog.Print("AdMob reward video failed to load.");
        }

        private void OnRewardAdOpening(object sender, System.EventArgs e)
        {
            DebugLog.Print("AdMob reward video opening..");
            AdManager.OnShowAd(this, AdType.RewardVideo);
        }

        private void OnRewardAdClosed(object sender, System.EventArgs e)
        {
            AdManager.OnCloseAd(this, AdType.RewardVideo);
            DebugLog.Print("AdMob reward video closing..");
            OnUserWatchedEntireVideo(isRewarded);
            isRewarded = false;
            InitializeRewardVideo();
        }

        private void OnAdRewarded(object sender, Reward e)
        {
            DebugLog.Print("AdMob reward video rewarded.");
            isRewarded = true;
            AdManager.OnRewarded(this, AdManager.videoType);
        }

        private void OnUserWatchedEntireVideo(bool value)
        {
            if (rewardBasedEventHandlersSet == false)
            {
                rewardBasedEventHandlersSet = true;
                AdManager.OnWatchedEntireVideo(value, AdManager.videoType);
            }
        }

        #endregion

        #region INTE

        private void OnInterstitialAdOpening(object sender, System.EventArgs e)
        {
            AdManager.OnShowAd(this, AdType.Interstitial);
            DebugLog.Print("AdMob interstitial opening..");
        }

        private void OnInterstitialAdClosed(object sender, System.EventArgs e)
        {
            AdManager.OnCloseAd(this, AdType.Interstitial);
            DebugLog.Print("AdMob interstitial closing..");
            FetchInterstitial();
        }

        private void OnInterstitialAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
        {
            AdManager.OnAdFailedToLoad(this, AdType.Interstitial);
            DebugLog.Print("AdMob interstitial failed to load..");
        }

        private void OnAdLoaded(object sender, System.EventArgs e)
        {
        }

        #endregion

        #endregion

        #region EVENT HANDLERS

        public override void DeregisterEvents()
        {
            #region INTE

            if (interstitial != null)
            {
                interstitial.OnAdClosed -= OnInterstitialAdClosed;
                interstitial.OnAdFailedToLoad -= OnInterstitialAdFailedToLoad;
                interstitial.OnAdOpening -= OnInterstitialAdOpening;
            }

            #endregion

            #region REWARD

            if (rewardBasedVideoAd != null)
            {
                rewardBasedVideoAd.OnAdClosed -= OnRewardAdClosed;
                rewardBasedVideoAd.OnAdOpening -= OnRewardAdOpening;
                rewardBasedVideoAd.OnAdFailedToLoad -= OnRewardAdFailedToLoad;
                rewardBasedVideoAd.OnAdRewarded -= OnAdRewarded;
                rewardBasedVideoAd.OnAdLoaded -= OnAdLoaded;
            }

            #endregion
        }

        #endregion
    }
}
