using UnityEngine;
using System.Collections.Generic;

namespace com.ralvetro.services.AdManager
{
    public sealed class AdPriorities : MonoBehaviour
    {
        [SerializeField] private AdPriority android;
        [SerializeField] private AdPriority ios;
        private static List<AdNetworkName> _allNetworkNames = new List<AdNetworkName>();
        private static bool _init = false;

        /// <summary>
        /// The priority of the platform built for: ios on iOS, else android.
        /// </summary>
#if UNITY_IOS
        private AdPriority platform => ios;
#else
        private AdPriority platform => android;
#endif

        /// <summary>
        /// Returns the priority array itself, not a copy, so callers see the inspector order.
        /// </summary>
        public AdNetworkName[] GetNetworkNamesByAdType(AdType type)
        {
            return platform.GetNetworksByAdType(type);
        }
        
        public AdPriority GetAdPriority()
        {
            return platform;
        }

        public List<AdNetworkName> GetAllAdNetworkNames()
        {
            return platform.GetAllNetworks();
        }

        /// <summary>
        /// True if the name appears in any of the banner, interstitial or reward lists of the
        /// platform's priority.
        /// </summary>
        public bool IsNetworkNameAvailable(AdNetworkName adNetworkName)
        {
            var names = GetAllAdNetworkNames();
            for (int i = 0; i < names.Count; i++)
            {
                if (names[i].Equals(adNetworkName))
                    return true;
            }

            return false;
        }
    }
}
