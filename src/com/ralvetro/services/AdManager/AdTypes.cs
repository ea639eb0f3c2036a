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
        /// The android id, as AdPriorities uses the android priority.
        /// </summary>
        public string GetPlatformBasedId()
        {
            return android;
        }
    }
}
