/*
 * An AppLovin adapter that serves both interstitials and reward videos to AdManager. The
 * availability getters double as refetchers: when no ad is ready they request one and return
 * false, so a Show call either shows an ad or starts a load for later. InitializeSdk and
 * RegisterEvents are each meant to run once; repeat calls are logged and ignored. SDK events
 * arrive as strings in onAppLovinEventReceived, which maps them to AdManager callbacks and reloads
 * each ad type after it closes. With enable false, no SDK request is made and nothing reports as
 * available.
 */
using System;
using UnityEngine;

namespace com.ralvetro.services.AdManager
{
    public class AppLovinAd : AdNetwork, IInterstitialAd, IRewardVideoAd
    {
        /// <summary>
        /// Provides the platform-specific SDK key passed to SetSdkKey.
        /// </summary>
        [SerializeField] private Id id;
        [SerializeField] private bool enable = true;
        [SerializeField] private AdNetworkName networkName = AdNetworkName.Applovin;
        [SerializeField] private float _interstitialRequestDelay;
        [SerializeField] private float _rewardVideoRequestDelay;
        /// <summary>
        /// Guard flags that make the one-time setup calls idempotent.
        /// </summary>
        private bool isRegisteredEvents;
        private bool isInitialized;

        public override AdNetworkName NetworkName => networkName;

        public bool IsAvailableRewardVideo
        {
            get
            {
                // Reading this has a side effect: each false result also issues a load request, so
                // polling it repeatedly sends repeated requests.
                if (enable && AppLovin.IsIncentInterstitialReady())
                {
                    return true;
                }
                InitializeRewardVideo();
                return false;
            }
        }

        public bool IsAvailableInterstitial
        {
            get
            {
                if (enable && AppLovin.HasPreloadedInterstitial())
                {
                    return true;
                }
                FetchInterstitial();
                return false;
            }
        }

        public override void InitializeSdk()
        {
            if (enable)
            {
                if (!isInitialized)
                {
                    // The flag is set before the SDK calls, so any later attempt takes the ignore
                    // branch.
                    isInitialized = true;
                    // The key must be set before the SDK is initialised.
                    AppLovin.SetSdkKey(id.GetPlatformBasedId());
                    AppLovin.InitializeSdk();
                }
                else
                {
                    DebugLog.Print("Another applovin initialize attempt. Ignoring..");
                }

            }
            else
            {
                DebugLog.Print("Applovin is disabled.");
            }
        }

        public void InitializeRewardVideo()
        {
            if (enable)
            {
                AppLovin.LoadRewardedInterstitial();
                DebugLog.Print("Applovin reward video requesting..");
            }
        }

        public bool ShowRewardVideo()
        {
            // This check may itself start a load when no video is ready, so a false return still
            // prepares the next attempt.
            if (IsAvailableRewardVideo)
            {
                AppLovin.ShowRewardedInterstitial();
                DebugLog.Print(networkName, AdType.RewardVideo, DebugLog.VIDEO_SHOWN);
                return true;
            }
            DebugLog.Print(networkName, AdType.RewardVideo, DebugLog.VIDEO_NOT_AVAILABLE);
            return false;
        }

        public void FetchInterstitial()
        {
            if (enable)
            {
                AppLovin.PreloadInterstitial();
                DebugLog.Print("Applovin interstitial requesting..");
            }
        }

        public bool ShowInterstitial()
        {
            if (IsAvailableInterstitial)
            {
                // The shown event is logged before the ad takes over the screen.
                DebugLog.Print(networkName, AdType.Interstitial, DebugLog.INTERSTITIAL_SHOWN);
                AppLovin.ShowInterstitial();
                return true;
            }
            DebugLog.Print(networkName, AdType.Interstitial, DebugLog.INTERSTITIAL_NOT_AVAILABLE);
            return false;
        }

        public override void RegisterEvents()
        {
            if(!isRegisteredEvents)
            {
                isRegisteredEvents = true;
                // The SDK is given this GameObject's name as the target for its event messages.
                AppLovin.SetUnityAdListener(gameObject.name);
                DebugLog.Print("Applovin registering events..");
            }
            else
            {
                DebugLog.Print("Duplicate event register call for Applovin. Ignoring..");
            }
        }

        public override void DeregisterEvents()
        {
        }

        /// <summary>
        /// SDK event strings arrive here through the listener set in RegisterEvents; the checks run
        /// in order and the first match wins.
        /// </summary>
        private void onAppLovinEventReceived(string events)
        {
            if (events.Contains("DISPLAYED"))
            {
                // The display event is reported using AdManager.currentRequestedAd, so AdManager
                // must set that field before showing an ad.
                AdManager.OnShowAd(this, AdManager.currentRequestedAd);
            }
            else if (events.Contains("HIDDENINTER"))
            {
                AdManager.OnCloseAd(this, AdType.Interstitial);
                // After an interstitial closes, the next one is preloaded so it is ready for the
                // following request.
                FetchInterstitial();
            }
            else if (string.Equals(events, "LOADINTERFAILED"))
            {
                AdManager.OnAdFailedToLoad(this, AdType.Interstitial);
                DebugLog.Print("Applovin interstitial failed to load.");
            }
            else if (events.Contains("REWARDREJECTED"))
            {
                AdManager.OnWatchedEntireVideo(false, AdManager.videoType);
            }
            else if (events.Contains("USERCLOSEDEARLY "))
            {
                AdManager.OnWatchedEntireVideo(false, AdManager.videoType);
            }
            else if (events.Contains("REWARDAPPROVEDINFO"))
            {
                // An approved reward reports the reward first, then a fully watched video, both
                // tagged with AdManager.videoType.
                AdManager.OnRewarded(this, AdManager.videoType);
                AdManager.OnWatchedEntireVideo(true, AdManager.videoType);
            }
            else if (events.Contains("LOADREWARDEDFAILED"))
            {
                AdManager.OnAdFailedToLoad(this, AdType.RewardVideo);
                DebugLog.Print("Applovin reward video failed to load.");
            }
            else if (events.Contains("HIDDENREWARDED"))
            {
                AdManager.OnCloseAd(this, AdType.RewardVideo);
                // After a reward video closes, the next one is requested at once.
                InitializeRewardVideo();
            }
        }
    }
}
