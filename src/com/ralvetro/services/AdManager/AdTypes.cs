using UnityEngine;

namespace com.ralvetro.services.AdManager
{
    public enum AdType
    {
        None,
        Banner,
        Interstitial,
        RewardVideo
    }

    public enum AdNetworkName
    {
        AdMob,
        Applovin
    }

    [System.Serializable]
    public class Id
    {
        [SerializeField] private string android;
        [SerializeField] private string ios;

        /// <summary>
        /// The id of the platform built for, as AdPriorities picks its priority.
        /// </summary>
        public string GetPlatformBasedId()
        {
#if UNITY_IOS
            return ios;
#else
            return android;
#endif
        }
    }
}
