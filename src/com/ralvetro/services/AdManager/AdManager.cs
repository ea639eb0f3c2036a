/*
 * Static front for showing ads in a Unity scene. Game code calls Initialize once, then Show,
 * ShowBannerAd, ShowInterstitialAd or ShowRewardVideoAd, and each call is handed to the AdNetworks
 * component set on the scene's AdManager. All state is static, so it outlives any one AdManager
 * instance, and the manager itself is found lazily in the scene. Network adapters report back
 * through the static Action fields, which game code subscribes to. Reward handlers read videoType,
 * so the video type passed to Show is stored before the ad plays.
 */
using System;
using UnityEngine;

namespace com.ralvetro.services.AdManager
{
    public class AdManager : MonoBehaviour
    {
        [SerializeField] private bool _debugMode;
        [SerializeField] private AdNetworks adNetworks;
        [SerializeField] private AdPriorities adPriorities;

        /// <summary>
        /// Holds the ad asked for by the latest Show call; each Show moves the previous value into
        /// _lastViewedAd.
        /// </summary>
        private static AdType _requestedAd = AdType.None;
        private static AdType _lastViewedAd = AdType.None;
        private static bool _isInitialized = false;
        private static bool _isAdRemoved;
        private static AdManager _self;
        private static AdManager _initializedManager;
        private static VideoType viewedVideoType = VideoType.NONE;

        /// <summary>
        /// Caches the first AdManager found in the scene. Unity's == treats a destroyed object as
        /// null, so a destroyed cache triggers a new search, and FindObjectOfType yields null when
        /// none exists.
        /// </summary>
        private static AdManager self =>
            _self == null ? _self = FindObjectOfType<AdManager>() : _self;

        public static GameObject GameObject => self.gameObject;

        public static bool debugMode => self._debugMode;

        public static bool isInitialized => _isInitialized;

        public static bool isAdRemoved => _isAdRemoved;

        public static string GetVersion()
        {
            return "0.0.7";
        }

        public static AdType currentRequestedAd => _requestedAd;

        public static AdType lastViewedAd => _lastViewedAd;

        public static VideoType videoType => viewedVideoType;

        /// <summary>
        /// Handlers start as empty lambdas so adapters can invoke them without a null check;
        /// subscribe with += to keep that default, since assigning with = replaces it.
        /// </summary>
        public static Action OnInitializedAd = () => { };

        public static Action<AdNetwork, AdType> OnShowAd = (adNetwork, adType) => { };
        public static Action<AdNetwork, AdType> OnCloseAd = (adNetwork, adType) => { };
        public static Action<AdNetwork, AdType> OnAdFailedToLoad = (adNetwork, adType) => { };
        public static Action<AdNetwork, VideoType> OnRewarded = (network, videoType) => { };
        public static Action<bool, VideoType> OnWatchedEntireVideo = (userWatchedEntireVideo, videoType) => { };

        public static void Initialize(bool adRemoved = false)
        {
            // Stored on every call, even a repeat one that skips the setup below.
            _isAdRemoved = adRemoved;
            // A repeat call keeps the manager initialized; only a new manager's networks are set up.
            if (!_isInitialized || _initializedManager != self)
            {
                _isInitialized = true;
                _initializedManager = self;
                // Networks are set up before OnInitializedAd fires and before the first banner is
                // requested, so listeners and the banner see initialized networks.
                self.adNetworks.Initialize(self.adPriorities, adRemoved);
                OnInitializedAd();
                // With ads removed no banner is requested here, and AdNetworks also skips creating
                // banners and interstitials.
                if (!adRemoved)
                    Show(AdType.Banner);
            }
        }

        /// <summary>
        /// Only sets the flag read by isAdRemoved; it does not touch the networks.
        /// </summary>
        public static void RemoveAd(bool value)
        {
            _isAdRemoved = value;
        }

        public static bool ShowBannerAd()
        {
            return Show(AdType.Banner);
        }


        public static void HideBannerAd()
        {
            self.adNetworks.HideBannerAd();
        }

        public static bool ShowInterstitialAd()
        {
            return Show(AdType.Interstitial);
        }

        public static void ShowRewardVideoAd(VideoType videoType)
        {
            // The bool result of Show is dropped here, so call IsAvailableRewardVideo beforehand
            // to know whether a video can play.
            Show(AdType.RewardVideo, videoType);
        }

        public static bool Show(AdType adType)
        {
            _lastViewedAd = _requestedAd;
            _requestedAd = adType;
            // Non-reward ads reset the video type to NONE, so reward handlers reading videoType
            // afterwards see NONE rather than an earlier video's type.
            viewedVideoType = VideoType.NONE;
            return self.adNetworks.ShowAds(adType);
        }

        public static bool Show(AdType adType, VideoType videoType)
        {
            _lastViewedAd = _requestedAd;
            _requestedAd = adType;
            // Stored before ShowAds so the AdMob reward handlers, which read AdManager.videoType,
            // receive this value.
            viewedVideoType = videoType;
            return self.adNetworks.ShowAds(adType);
        }

        public static bool IsAvailableRewardVideo()
        {
            // With no AdManager in the scene this returns false instead of touching adNetworks.
            if (self == null)
                return false;

            // isInitialized is checked first, so the networks' availability, which may start a new
            // load, is queried only after Initialize.
            return isInitialized && self.adNetworks.IsAvailableRewardVideo;
        }

        public static bool IsAvailableInterstitial()
        {
            return isInitialized && self.adNetworks.IsAvailableInterstitial;
        }


        #region EVENTS

        private void OnDestroy()
        {
            // _isInitialized is static, so it is true after any manager's Initialize, not only
            // this one's.
            if (_isInitialized)
            {
                adNetworks.DeregisterEvents();
            }
        }

        #endregion
    }
}
