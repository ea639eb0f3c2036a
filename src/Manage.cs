/*
 * Drives one round of play from start to game over. Start resets the shared GlobalData phase flags
 * and, if a revive was requested before the scene reload, restores the last difficulty and score.
 * DoPlay and DoTutorial start a round by hiding the menu, then set the in-play flag and move the
 * camera in the hide callback. DoGameOver records stats, picks between the rate prompt, an ad or a
 * delayed scene reload, and the reload runs Start again.
 */
using com.ralvetro.services.Analytics;
using DG.Tweening;
using System.Collections;
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.UI;

public class Manage : MonoBehaviour
{
    public static Manage Instance;
    /// <summary>
    /// Static, so it outlives the scene reload. Start clears it before DoRevive so a later load
    /// does not revive again.
    /// </summary>
    public static bool isToRevive;
    /// <summary>
    /// Set when a round starts and subtracted from Time.time at game over to count seconds played.
    /// </summary>
    float START_TIME;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void Start()
    {
        DoReset();

        if (isToRevive)
        {
            isToRevive = false;
            DoRevive();
        }
    }

    public void DoPlay(int score = 0)
    {
        // First-time players go to the tutorial instead, and the score argument is ignored.
        if (Stat.IsFirstTime()) // On Tutorial
        {
            DoTutorial();
            return;
        }

        ScoreManager.score = score;
        GamePlay.Instance.isPlayed = true;

        // A revived round is not counted as a new game; instead the pending periodic video revival
        // is cleared.
        if (!GlobalData.isInRevival)
        {
            Stat.SetGamePlayCounts();
        }
        else
        {
            AdExpert.IsPeriodicVideoRevivalPending = false;
        }

        START_TIME = Time.time;

        CupManager.Instance.ChangeCupMesh(PurchaseManager.Instance.lastPlayerMesh);
        ContextMenu.Instance.HideMenu((isHidden) =>
        {
            if (isHidden)
            {
                GlobalData.isInGamePlay = true;

                // Camera slot follows the cup count: 3 cups to 1, 4 to 2, 5 to 3. Any other count
                // leaves the camera where it is.
                if (Difficulty.NUMBER_OF_CUPS == 3)
                {
                    CameraMove.Instance.MoveCamera(1);
                }
                else if (Difficulty.NUMBER_OF_CUPS == 4)
                {
                    CameraMove.Instance.MoveCamera(2);
                }
                else if (Difficulty.NUMBER_OF_CUPS == 5)
                {
                    CameraMove.Instance.MoveCamera(3);
                }

                SoundManager.Instance.CheckBGSound();
            }
        });
    }

    public void DoTutorial()
    {
        // Stops a second start of the tutorial; isPlayed is set right after the check.
        if (GamePlay.Instance.isPlayed)
        {
            return;
        }

        GamePlay.Instance.isPlayed = true;

        // The currency display and pause button are hidden for the whole tutorial.
        ContextMenu.Instance.UIRuby.gameObject.SetActive(false);
        ContextMenu.Instance.gameRubyBalance.gameObject.SetActive(false);
        ContextMenu.Instance.pause.SetActive(false);

        GlobalData.isInTutorial = true;

        CupManager.Instance.ChangeCupMesh(PurchaseManager.Instance.lastPlayerMesh);
        ContextMenu.Instance.HideMenu((isHidden) =>
        {
            if (isHidden)
            {
                GlobalData.isInGamePlay = true;
                CameraMove.Instance.MoveCamera(1);
                ContextMenu.Instance.tutorial.SetActive(true);
               
                SoundManager.Instance.CheckBGSound();
            }
        });
    }

    public void DoGameOver()
    {
        // Each cup gets an endless sequence of 0.27 to 0.23 to 0.27 local Y over 0.35 s steps,
        // looped yoyo with -1 meaning no end.
        for (int i = 0; i < CupManager.Instance.cups.Length; i++)
        {
            var seq = DOTween.Sequence();

            seq.Append(CupManager.Instance.cups[i].transform.DOLocalMoveY(0.27f, 0.35f));
            seq.Append(CupManager.Instance.cups[i].transform.DOLocalMoveY(0.23f, 0.35f));
            seq.Append(CupManager.Instance.cups[i].transform.DOLocalMoveY(0.27f, 0.35f));
            seq.SetLoops(-1, LoopType.Yoyo);
        }
        
        AnalyticsService.ReportScore(ScoreManager.score);
        Stat.SetScore();
        Stat.CountSeconds(Time.time - START_TIME);
        Difficulty.SetLastDifficulty();

        GlobalData.isInGameOver = true;
        GlobalData.isInGamePlay = false;

        ScoreManager.SaveLastScore();
        SoundManager.Instance.LowerBGSound();

        RateApp.Instance.CheckForRateApp();
        // When a rating prompt is due, an ad may show, and the menu is always reloaded. Otherwise
        // revival ends, and the reload happens here only if no ad is shown.
        if (RateApp.isNeedToShowRate)
        {
            if (shouldShowAd())
            {
                AdExpert.Instance.ShowExpertAsPeriodic();
            }
            ReturnToMenu();
        }
        else
        {
            GlobalData.isInRevival = false;

            if (shouldShowAd())
            {
                AdExpert.Instance.ShowFullScreenAdIfAppropriate();
            }
            else
            {
                ReturnToMenu();
            }
        }
    }

    public void ReturnToMenu()
    {        
        StartCoroutine(_ReturningToMenu());
    }

    IEnumerator _ReturningToMenu()
    {
        yield return PV.W_1;
        yield return PV.W_1;

        // Reloading the gameplay scene runs Start again, which calls DoReset and checks
        // isToRevive.
        Navigation.Instance.LoadLevel(Navigation.LEVEL.GAMEPLAY, true);
    }

    /// <summary>
    /// Runs on every scene load from Start. It pushes the last score into the game-over UI, saves
    /// it and the high score, and clears the round flags. A pending rating prompt is shown once and
    /// then cleared.
    /// </summary>
    public void DoReset()
    {
        ScoreManager.Instance.SetScoreToGameOverUI();
        ScoreManager.SaveLastScore();
        ScoreManager.Instance.SaveHighScore();

        GlobalData.isInGameOver = false;
        GlobalData.isInGamePlay = false;
        GlobalData.isInTutorial = false;

        SoundManager.Instance.CheckBGSound();

        if (GlobalData.isRatePending)
        {
            GlobalData.isRatePending = false;
            RateApp.Instance.ShowRate();
        }
    }

    bool shouldShowAd()
    {
        if (UIWarningC4.GetBool(".removead")) // That mean the user purchased no add
        {
            return false;
        }
        
        return true;
    }
    
    public void DoPause()
    {
        // Time.timeScale 0 freezes everything driven by scaled time until DoResume sets it back to
        // 1.
        Notification.Instance.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.paused)),
            Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.resume_game)), Notification.TYPE.PAUSE);
        GlobalData.isInPause = true;
        Time.timeScale = 0;
    }

    public void DoResume()
    {
        Time.timeScale = 1;
    }

    public void DoRevive()
    {
        // The last difficulty is restored into CupManager before DoPlay, so the revived round uses
        // the same cup count, and it resumes from the last saved score.
        AdExpert.isVideoAdPending = true;
        AdExpert.alreadyInRevival = true;

        GlobalData.isInRevival = true;
        Difficulty.GetLastDifficulty();

        print("NUMBER OF CUPS: DoRevive " + Difficulty.NUMBER_OF_CUPS);
        CupManager.Instance.numberOfCups = Difficulty.NUMBER_OF_CUPS;
        CupManager.Instance.shufflesNumber = Difficulty.NUMBER_OF_SHUFFLES;
        CupManager.Instance.shufflesSpeed = Difficulty.SHUFFLE_SPEED;
        CupManager.Instance.AddCups(Difficulty.NUMBER_OF_CUPS);

        DoPlay(ScoreManager.GetLastScore());
    }

    public void CancleTutorial()
    {
        // The reload clears isInTutorial through DoReset in Start.
        GlobalData.isInGamePlay = false;
        Navigation.Instance.LoadLevel(Navigation.LEVEL.GAMEPLAY, true);
    }
}
