using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using com.ralvetro.services.AdManager;

/// <summary>
/// Global, as Buttons names it without the AdManager namespace, which resolves it from here.
/// </summary>
public enum VideoType
{
    NONE,
    REVIVAL_OFFER,
    INCENTIVE_BONUS
}

/// <summary>
/// Picks the ad a game over gets (revival offer, interstitial or house ad) and pays the rewards of
/// the videos. The pending flags are read by AdServer when the menu loads.
/// </summary>
public class AdExpert : MonoBehaviour
{
    public static AdExpert Instance;
    public static bool IsPeriodicVideoRevivalPending, isVideoAdPending, IsInterstitialAdPending, alreadyInRevival;

    [SerializeField] private int gameOversPerInterstitial = 3;
    private int gameOverCounter;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void Start()
    {
        if (!AdManager.isInitialized)
        {
            AdManager.OnRewarded += OnRewarded;
            AdManager.OnWatchedEntireVideo += OnWatchedEntireVideo;
            SceneManager.sceneLoaded += OnSceneLoaded;
            AdManager.Initialize(UIWarningC4.GetBool(".removead"));
        }
    }

    public bool IsVideoAvailable()
    {
        return AdManager.IsAvailableRewardVideo();
    }

    public void ShowVideoAd(VideoType type)
    {
        AdManager.ShowRewardVideoAd(type);
    }

    public void ResetFlags()
    {
        isVideoAdPending = false;
        IsInterstitialAdPending = false;
    }

    public void ResetCounter()
    {
        gameOverCounter = 0;
    }

    /// <summary>
    /// The first game over of a run with a score gets the revival offer, whose pop-up returns to
    /// the menu. Otherwise every Nth game over leaves an interstitial for the menu, the others try
    /// the house ad.
    /// </summary>
    public void ShowFullScreenAdIfAppropriate()
    {
        if (!alreadyInRevival && ScoreManager.score > 0 && IsVideoAvailable())
        {
            Notification.Instance.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.oops)),
                Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.resume_game)), Notification.TYPE.REVIVAL);
            return;
        }

        if (++gameOverCounter >= gameOversPerInterstitial)
        {
            IsInterstitialAdPending = true;
        }
        else
        {
            CrossPromotion.ShowInterstitial();
        }

        Manage.Instance.ReturnToMenu();
    }

    public void ShowExpertAsPeriodic()
    {
        if (!alreadyInRevival && IsVideoAvailable())
        {
            IsPeriodicVideoRevivalPending = true;
        }
    }

    /// <summary>
    /// Every load ends the run, so a new one may be offered a revival again. Manage.DoRevive, run
    /// after this, sets the flag again for a revived run.
    /// </summary>
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        alreadyInRevival = false;
    }

    void OnRewarded(AdNetwork network, VideoType type)
    {
        if (type == VideoType.INCENTIVE_BONUS)
        {
            if (PurchaseSceneManager.Instance != null)
            {
                PurchaseSceneManager.Instance.DoCelebration();
            }
            else
            {
                IncentiveService.Instance.DoCelebration();
            }
        }
    }

    void OnWatchedEntireVideo(bool watched, VideoType type)
    {
        if (!watched && type == VideoType.REVIVAL_OFFER)
        {
            StartCoroutine(_OpeningErrorRevival());
        }
    }

    IEnumerator _OpeningErrorRevival()
    {
        // The revival video plays as the menu loads, and OpenPopUp drops requests made then.
        while (Navigation.Instance.isInLoading)
        {
            yield return null;
        }

        Notification.Instance.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.oops)),
            Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.there_was_a_problem_connection_to_the_network)),
            Notification.TYPE.ERROR_REVIVAL);
    }
}
