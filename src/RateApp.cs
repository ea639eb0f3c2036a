using System.Collections;
using UnityEngine;

/// <summary>
/// Asks for a review once CONSTRAIN.RATE_GAME_PLAY_COUNT more games have been played than the
/// counter saved by "Later", until the player rates.
/// </summary>
public class RateApp : MonoBehaviour
{
    public static RateApp Instance;
    public static bool isNeedToShowRate;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void CheckForRateApp()
    {
        if (PlayerPrefs.GetInt(CONSTANT.ALREADY_RATE_KEY) == 0 && System.Int32.Parse(Stat.GetTotalGamePlayed()) >=
            PlayerPrefs.GetInt(CONSTANT.RATE_AT_GAMEPLAY_KEY) + CONSTRAIN.RATE_GAME_PLAY_COUNT)
        {
            isNeedToShowRate = true;
            GlobalData.isRatePending = true;
        }
    }

    public void ShowRate()
    {
        StartCoroutine(_ShowingRate());
    }

    IEnumerator _ShowingRate()
    {
        // ShowRate comes from the reloaded scene's Start, and pop-ups opened while loading are
        // dropped, so wait for the load to end.
        while (Navigation.Instance.isInLoading)
        {
            yield return null;
        }

        Notification.Instance.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.rate)),
            Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.if_you_like_this_game)), Notification.TYPE.RATE);
    }

    public void Rate()
    {
        PlayerPrefs.SetInt(CONSTANT.ALREADY_RATE_KEY, 1);
        Application.OpenURL(CONSTANT.RATE_URL);
    }
}
