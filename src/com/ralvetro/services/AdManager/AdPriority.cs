/*
 * Per-platform priority set in the inspector, made of three ordered arrays of network names for
 * banner, interstitial and reward video ads. AdNetworks uses CheckNetworkAvailability during setup
 * to decide what each network loads. It also reads the arrays through GetNetworksByAdType to try
 * networks in order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.ralvetro.services.AdManager
{
    [System.Serializable]
    public class AdPriority
    {
        [SerializeField] private AdNetworkName[] banner;
        [SerializeField] private AdNetworkName[] interstitial;
        [SerializeField] private AdNetworkName[] rewardVideo;

        private List<AdNetworkName> _allNetworkNames = new List<AdNetworkName>();

        /// <summary>
        /// Returns the serialized array itself; any other AdType, such as None, gets null.
        /// </summary>
        public AdNetworkName[] GetNetworksByAdType(AdType type)
        {
            switch (type)
            {
                case AdType.RewardVideo:
                    return rewardVideo;
                case AdType.Interstitial:
                    return interstitial;
                case AdType.Banner:
                    return banner;
            }

            return null;
        }

        public List<AdNetworkName> GetAllNetworks()
        {
            // Built lazily by concatenating the three arrays, so a network in several lists
            // appears several times. While the result is still empty, the concatenation is retried
            // on each call.
            if (_allNetworkNames == null || _allNetworkNames.Count <=0 )
            {
                _allNetworkNames.AddRange(banner);
                _allNetworkNames.AddRange(interstitial);
                _allNetworkNames.AddRange(rewardVideo);
            }

            return _allNetworkNames;
        }

        public void CheckNetworkAvailability(out bool isBannerNetworkAvailable, out bool isInterstitialNetworkAvailable,
            out bool isRewardNetworkAvailable, AdNetworkName networkName)
        {
            isBannerNetworkAvailable = false;
            isInterstitialNetworkAvailable = false;
            isRewardNetworkAvailable = false;
            // Each array is scanned in full, and a flag only ever changes from false to true, so
            // repeated names in a list change nothing.
            for (int i = 0; i < banner.Length; i++)
            {
                if (banner[i] == networkName)
                    isBannerNetworkAvailable = true;
            }

            for (int i = 0; i < interstitial.Length; i++)
            {
                if (interstitial[i] == networkName)
                    isInterstitialNetworkAvailable = true;
            }

            for (int i = 0; i < rewardVideo.Length; i++)
            {
                if (rewardVideo[i] == networkName)
                    isRewardNetworkAvailable = true;
            }
        }

        public bool IsNetworkAvailable(AdType type, AdNetworkName name)
        {
            // Checks membership in the given type's list only, whereas CheckNetworkAvailability
            // checks all three lists at once.
            var networks = GetNetworksByAdType(type);
            foreach (var item in networks)
            {
                if (item == name)
                    return true;
            }

            return false;
        }
    }
}
