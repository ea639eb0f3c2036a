/*
 * Debug logging for the ad code, printed only while the scene's AdManager has debug mode on, plus
 * shared message texts for the adapters.
 */
using UnityEngine;

namespace com.ralvetro.services.AdManager
{
    public class DebugLog
    {
        private const string adsManager = "AdManager : ";

        /// <summary>
        /// Shared message texts of the ad adapters.
        /// </summary>
        public const string VIDEO_SHOWN = "Video Ad Shown.";
        public const string VIDEO_NOT_AVAILABLE = "Video Ad Not Available.";
        public const string BANNER_SHOWN = "Banner Ad Shown.";
        public const string BANNER_NOT_AVAILABLE = "Banner Ad Not Available.";
        public const string INTERSTITIAL_SHOWN = "Interstitial Ad Shown.";
        public const string INTERSTITIAL_NOT_AVAILABLE = "Interstitial Ad Not Available.";
        public const string REVIVAL_ACCEPTED = "Revival accepted.";
        public const string REVIVAL_ACCEPT_ACTION = "Revival accept action.";
        public const string REVIVAL_DENY_ACTION = "Revival deny action.";

        public static void Print(AdNetworkName adsNetworkName, AdType adType, string logMsg)
        {
            // Reads AdManager.debugMode on every call, which looks up the scene's AdManager.
            // Output is the prefix, then the network name, ad type and message, joined by a space
            // and a colon.
            if (AdManager.debugMode)
                Debug.Log(adsManager + adsNetworkName + " " + adType + " : " + logMsg);
        }

        public static void Print(string logMsg)
        {
            // Same gate as above, with only the prefix before the message.
            if (AdManager.debugMode)
                Debug.Log(adsManager + logMsg);
        }
    }
}
