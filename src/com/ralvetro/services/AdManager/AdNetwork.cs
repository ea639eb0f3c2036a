/*
 * The abstract base gives each ad network adapter a name plus SDK start-up and event registration
 * and removal. An adapter takes on banners, interstitials or reward videos by also implementing
 * the matching interface, whose show methods return a bool that reports success.
 */
using UnityEngine;

namespace com.ralvetro.services.AdManager
{
    /// <summary>
    /// Base of each ad network adapter that AdNetworks holds and finds by NetworkName.
    /// </summary>
    public abstract class AdNetwork : MonoBehaviour
    {
        public abstract AdNetworkName NetworkName { get; }

        public abstract void InitializeSdk();

        public abstract void RegisterEvents();

        public abstract void DeregisterEvents();
    }

    public interface IBannerAd
    {
        void InitializeBanner();
        bool ShowBanner();
        void HideBanner();
    }

    public interface IInterstitialAd
    {
        bool IsAvailableInterstitial { get; }
        void FetchInterstitial();
        bool ShowInterstitial();
    }

    public interface IRewardVideoAd
    {
        bool IsAvailableRewardVideo { get; }
        void InitializeRewardVideo();
        bool ShowRewardVideo();
    }
}
