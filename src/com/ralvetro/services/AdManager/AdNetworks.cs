/*
 * Holds the scene's list of ad network adapters and routes AdManager's requests to them in the
 * platform priority order from AdPriorities. Initialize must run first: it stores the priorities,
 * sets up each listed network and registers its events, and the availability getters rely on the
 * stored priorities. Lookups by name first strip duplicate list entries, once per instance, then
 * take the first network whose NetworkName matches. Teardown goes through DeregisterEvents, which
 * AdManager calls from OnDestroy.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

namespace com.ralvetro.services.AdManager
{
    public partial class AdNetworks : MonoBehaviour
    {
        /// <summary>
        /// Null until Initialize stores it; the availability getters read it.
        /// </summary>
        private AdPriorities adPriorities;
        private bool adRemoved;
        [SerializeField] private List<AdNetwork> adNetworks = new List<AdNetwork>();
        /// <summary>
        /// Set after the first dedupe, so RemoveDuplicateNetworks runs Distinct at most once.
        /// </summary>
        private bool isRemovedDuplicate;

        public bool IsAvailableRewardVideo
        {
            get
            {
                // Order matters here. The first listed network that exists, implements
                // IRewardVideoAd and has a video ready wins. For AdMob, asking when nothing is
                // loaded also starts a new load.
                AdNetworkName[] priority = adPriorities.GetNetworkNamesByAdType(AdType.RewardVideo);
                DebugLog.Print("Reward Video Priority");
                for (int i = 0; i < priority.Length; i++)
                {
                    DebugLog.Print("Priority [" + i + "] = " + priority[i]);
                }

                if (priority.Length > 0)
                {
                    for (int i = 0; i < priority.Length; i++)
                    {
                        DebugLog.Print("Find network in network list: \"" + priority[i] +
                                                 "\" for IsAvailableRewardVideo");
                        var adNetwork = GetAdNetworkByName(priority[i]);
                        // A name with no adapter in the list, or an adapter lacking the interface,
                        // is skipped rather than ending the search.
                        if (adNetwork != null
                            && adNetwork is IRewardVideoAd
                            && ((IRewardVideoAd) adNetwork).IsAvailableRewardVideo)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        public bool IsAvailableInterstitial
        {
            get
            {
                // Same search as IsAvailableRewardVideo, run over the interstitial priority list
                // and IInterstitialAd.
                var priorities = adPriorities.GetNetworkNamesByAdType(AdType.Interstitial);
                DebugLog.Print("Interstitial Priority");
                for (int i = 0; i < priorities.Length; i++)
                {
                    DebugLog.Print("Priority [" + i + "] = " + priorities[i]);
                }

                if (priorities.Length > 0)
                {
                    for (int i = 0; i < priorities.Length; i++)
                    {
                        DebugLog.Print("Find network in network list: \"" + priorities[i] +
                                                 "\" for IsAvailableInterstitial");

                        var adNetwork = GetAdNetworkByName(priorities[i]);
                        if (
                            adNetwork != null
                            && adNetwork is IInterstitialAd
                            && ((IInterstitialAd) adNetwork).IsAvailableInterstitial)
                            return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Linear search on NetworkName; if two adapters share a name, only the first match is
        /// returned.
        /// </summary>
        private AdNetwork GetAdNetworkByName(AdNetworkName name)
        {
            RemoveDuplicateNetworks();
            int index;
            for (index = 0; index < adNetworks.Count; index++)
            {
                DebugLog.Print("Network[" + index + "] : " + adNetworks[index].NetworkName +
                                         ". Matched with " + name + " ? " +
                                         (!adNetworks[index].NetworkName.Equals(name) ? "NO" : "YES"));
                if (adNetworks[index].NetworkName.Equals(name))
                    break;
            }

            // The loop leaves index at Count only when no entry matched. For example, two networks
            // with no match give index 2, so null is returned.
            if (index == adNetworks.Count)
                return null;

            return adNetworks[index];
        }

        public void Initialize(AdPriorities adPrioriries, bool adRemoved)
        {
            // Dedupe before the loop so an adapter listed twice is not set up or registered twice.
            RemoveDuplicateNetworks();

            this.adPriorities = adPrioriries;
            this.adRemoved = adRemoved;
            DebugLog.Print("Total networks : " + adNetworks.Count);
            for (var i = 0; i < adNetworks.Count; i++)
            {
                DebugLog.Print("Networks [" + i + "]" + adNetworks[i]);

                bool isBannerNetworkAvailable;
                bool isInterstitialNetworkAvailable;
                bool isRewardNetworkAvailable;
                // Flags come from the current platform's priority. A network named in none of the
                // three lists is left untouched, with no SDK setup and no events.
                adPrioriries.GetAdPriority().CheckNetworkAvailability(out isBannerNetworkAvailable,
                    out isInterstitialNetworkAvailable, out isRewardNetworkAvailable, adNetworks[i].NetworkName);
                if (isBannerNetworkAvailable || isInterstitialNetworkAvailable || isRewardNetworkAvailable)
                {
                    adNetworks[i].InitializeSdk();

                    // When ads are removed, banners and interstitials are not created, but reward
                    // videos still load below.
                    if (adRemoved == false && adNetworks[i] is IBannerAd && isBannerNetworkAvailable)
                        ((IBannerAd) adNetworks[i]).InitializeBanner();
                    if (adRemoved == false && adNetworks[i] is IInterstitialAd && isInterstitialNetworkAvailable)
                        ((IInterstitialAd) adNetworks[i]).FetchInterstitial();
                    if (adNetworks[i] is IRewardVideoAd && isRewardNetworkAvailable)
                        ((IRewardVideoAd) adNetworks[i]).InitializeRewardVideo();

                    // Runs after the ad objects exist. AdMob's RegisterEvents attaches only to
                    // interstitial and reward objects already created, and later interstitials get
                    // handlers only once its registered flag is set.
                    adNetworks[i].RegisterEvents();
                }
            }
        }

        /// <summary>
        /// Dispatches by ad type to the matching interface; returns false for any other type, such
        /// as None, or when the adapter lacks that interface.
        /// </summary>
        private bool Show(AdType type, AdNetwork adsNetwork)
        {
            switch (type)
            {
                case AdType.RewardVideo:
                    if (adsNetwork is IRewardVideoAd)
                        return ((IRewardVideoAd) adsNetwork).ShowRewardVideo();
                    break;
                case AdType.Interstitial:
                    if (adsNetwork is IInterstitialAd)
                        return ((IInterstitialAd) adsNetwork).ShowInterstitial();
                    break;
                case AdType.Banner:
                    if (adsNetwork is IBannerAd)
                        return ((IBannerAd) adsNetwork).ShowBanner();
                    break;
            }

            return false;
        }

        /// <summary>
        /// Hides the banner on every banner-capable adapter, whatever the priority lists say.
        /// </summary>
        public void HideBannerAd()
        {
            for (int i = 0; i < adNetworks.Count; i++)
            {
                if (adNetworks[i] is IBannerAd)
                {
                    ((IBannerAd) adNetworks[i]).HideBanner();
                }
            }
        }

        public List<AdNetwork> RemoveDuplicateNetworks()
        {
            if (isRemovedDuplicate == false)
            {
                isRemovedDuplicate = true;
                // Distinct keeps the first occurrence of each entry in list order, so a network
                // listed twice stays at its earlier position.
                adNetworks = adNetworks.Distinct().ToList();
            }
            return adNetworks;
        }

        #region EVENT HANDLERS

        /// <summary>
        /// Forwards to every adapter, including ones Initialize skipped; AdMob's version checks for
        /// null ad objects before unsubscribing.
        /// </summary>
        public void DeregisterEvents()
        {
            for (int i = 0; i < adNetworks.Count; i++)
            {
                adNetworks[i].DeregisterEvents();
            }
        }

        #endregion
    }
}
