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
        /// Returns the priority array itself, not a copy, so callers see the inspector order.
        /// </summary>
        public AdNetworkName[] GetNetworkNamesByAdType(AdType type)
        {
            return android.GetNetworksByAdType(type);
        }
        
        public AdPriority GetAdPriority()
        {
            return android;
        }

        public List<AdNetworkName> GetAllAdNetworkNames()
        {
            return android.GetAllNetworks();
        }

        /// <summary>
        /// True if the name appears in any of the banner, interstitial or reward lists of the
        /// android priority.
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
