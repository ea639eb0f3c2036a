/*
 * Sets up the ad state for the scene on start. It sets the context menu buttons from the pending
 * periodic revival flag, then shows any pending reward video or interstitial and resets the ad
 * flags and counter. While enabled, it refreshes those buttons whenever a reward video closes.
 */
using UnityEngine;
using com.ralvetro.services.AdManager;

public class AdServer : MonoBehaviour
{
	void Start ()
	{
		if (AdExpert.IsPeriodicVideoRevivalPending) 
		{
			ContextMenu.Instance.SetButtons (true);
		}
		else
		{
			ContextMenu.Instance.SetButtons (false);
		}
		if (AdExpert.isVideoAdPending)
		{
			if (AdManager.IsAvailableRewardVideo ())
			{
			    AdManager.Show (AdType.RewardVideo, VideoType.REVIVAL_OFFER);
			}
		    // The flags and counter are reset even when no reward video was available, so the
		    // pending request is dropped rather than retried.
		    AdExpert.Instance.ResetFlags ();
		    AdExpert.Instance.ResetCounter ();
		}
		if (AdExpert.IsInterstitialAdPending)
		{
			AdManager.Show (AdType.Interstitial);
			AdExpert.Instance.ResetFlags ();
			AdExpert.Instance.ResetCounter ();
		}
	}

	void OnCloseAd (AdNetwork network, AdType adType)
	{
		if (adType == AdType.RewardVideo)
		{
			bool isAvailable = AdManager.IsAvailableRewardVideo ();
			if (AdExpert.IsPeriodicVideoRevivalPending)
			{
				ContextMenu.Instance.SetButtons (isAvailable);
			}
		}
	}

	void OnEnable()
	{
		AdManager.OnCloseAd += OnCloseAd;
	}

	void OnDisable()
	{
		AdManager.OnCloseAd -= OnCloseAd;
	}
}
