/*
 * Parameterless public handlers, each forwarding one UI action to a singleton or static service:
 * navigation, sound, store, ads, social screens, sharing and test currency. The class keeps no
 * state of its own; the only cross-step work is setting a global flag before navigating, and
 * deferring the share request by one second.
 */
using UnityEngine;
using com.ralvetro.services.Analytics;
public class Buttons : MonoBehaviour
{
    public void Achievement()
    {
        SocialService.ShowAchievement();
    }

    public void AutoPlay()
    {
        // The flag is set before Back so the scene reload that Back starts can read it; away from
        // build index 0, Back reloads the gameplay scene.
        GlobalData.isToAutoPlay = true;
        Navigation.Instance.Back();
    }

    public void Back()
    {
        Navigation.Instance.Back();
    }

    public void ButtonSound()
    {
        SoundManager.Instance.PlaySound(SoundManager.Instance.button);
    }

    public void CancelTutorial()
    {
        Manage.Instance.CancleTutorial();
    }

    public void CancelUpdateInfo()
    {
        NewUpdateInfo.Instance.CloseUpdateInfo();
    }

    public void DeleteAllPlayerPrefs()
    {
        // Wipes every stored key, including the sound and login flags; both read back as 0
        // afterwards, which SoundManager treats as sound on and SocialService treats as logged in.
        PlayerPrefs.DeleteAll();
    }

    public void FreeGift()
    {
        IncentiveService.Instance.DoCelebration();
    }

    public void GiveTestCurrency()
    {
        // The label is refreshed from the store's reported balance rather than by adding 25
        // locally, so it shows whatever the store actually holds.
        IStore.Give("vc", 25);
        ContextMenu.Instance.gameRubyBalance.text = IStore.GetBalance("vc").ToString();
    }

    public void Tutorial()
    {
        AnalyticsService.Report("Tutorial");
        Manage.Instance.DoTutorial();
    }

    public void IncentiveWheel()
    {
        Navigation.Instance.LoadLevel(Navigation.LEVEL.FORTUNE_WHEEL);
    }

    public void Language()
    {
        Navigation.Instance.LoadLevel(Navigation.LEVEL.LANGUAGE);
    }

    public void Leaderboard()
    {
        SocialService.ShowLeaderBoard();
    }

    public void Like()
    {
        Application.OpenURL("https://www.facebook.com/RalveTro");
    }

    public void MoreGames()
    {
        CrossPromotion.ShowMoreGames();
    }

    public void Pause()
    {
        Manage.Instance.DoPause();
    }

    public void PurchasePage()
    {
        Navigation.Instance.LoadLevel(Navigation.LEVEL.PURCHASE);
    }

    public void Play()
    {
        Manage.Instance.DoPlay(0);
    }

    public void Rate()
    {
        RateApp.Instance.Rate();
    }

    public void RemoveAd()
    {
        IStore.Buy(".removead");
    }

    public void RestorePurchase()
    {
        IStore.Restore();
    }

    public void RevivalWithAd()
    {
        AnalyticsService.Report("Periodic_Revival_Took_By_Video");
        // The periodic revival panel is hidden before the scene load starts.
        ContextMenu.Instance.priodicRevival.SetActive(false);
        // Revives on the reloaded scene, as the revival popup does, so AdServer plays the video first.
        Manage.isToRevive = true;
        Navigation.Instance.LoadLevel(Navigation.LEVEL.GAMEPLAY);
    }

    public void RemoveTestCurrency()
    {
        // As with the grant above, the label shows the store's balance afterwards, not a locally
        // computed one.
        IStore.Take("vc", 1000);
        ContextMenu.Instance.gameRubyBalance.text = IStore.GetBalance("vc").ToString();
    }

    public void Share()
    {
        // Invoke finds the method by its string name, so renaming ShareWork stops the share
        // without a compile error.
        Invoke("ShareWork", 1f);
    }

    void ShareWork()
    {
        Permission.Instance.AskWritePermission();
    }

    public void ToggleSound()
    {
        SoundManager.Instance.ToggleSound();
    }

    public void UnloackCharacter()
    {
        IncentiveService.Instance.UnlockCharacter();
    }

    public void WatchAd()
    {
        AdExpert.Instance.ShowVideoAd(VideoType.INCENTIVE_BONUS);
    }
}
