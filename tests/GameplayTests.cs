/*
 * Checks gameplay rules two ways. GameplayTests runs the game as a separate process through
 * GameRun, with a fresh data folder and a fixed random seed. It sends host commands (buttons,
 * taps, keys, waits, show) and asserts on the printed listing and on the sound, ad and achievement
 * lines; Start restarts on the same folder, so saved progress carries over. GameplayTestsInProcess
 * builds game objects by hand and steps them with EngineHost.Frame, then destroys them and resets
 * shared static state.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Gameplay through the host (start, rounds, tutorial, pause, revival, auto-play, Escape, loading) and their rules.</summary>
public class GameplayTests
{
    [Fact]
    public void StartShowsMenuWithBalanceAndScoresAndTheUpdateNoticeOnlyOnTheFirstRun()
    {
        // A fresh data folder means a first run: the update notice shows, and the balance and best
        // score are 0.
        using var g = new GameRun();
        var s = g.Send("show");
        Assert.Contains("top/menuRubyBalance: 0", s);
        Assert.Contains("hsHolder/menuHighScoreValue: 0", s);
        Assert.Contains("NewUpdateInfo/UpdateInfo/UpdatePanel", s);
        Assert.DoesNotContain("UpdateInfo/", g.Send("Buttons.CancelUpdateInfo;Buttons.GiveTestCurrency;wait 1;show"));
        // Start restarts on the same data folder; its startup output is joined to the new listing.
        s = g.Start() + g.Send("show");
        Assert.DoesNotContain("UpdateInfo/", s);
        // One GiveTestCurrency raised the balance from 0 to 25, and both it and the dismissed
        // notice survived the restart.
        Assert.Contains("top/menuRubyBalance: 25", s);
    }

    [Fact]
    public void RoundScoresRightPicksOnlyAfterTheShuffleAndGameOverSavesLastAndBestScores()
    {
        // With ADS_LOAD_FAILS=1 a loss leads straight to the menu; the revival tests, run without
        // it, get a revival offer instead.
        using var g = GameRun.Ready("ADS_LOAD_FAILS=1");
        g.Send("Buttons.Play;wait 3");
        // Three seconds after Play the shuffle still runs, so even the ball's cup scores nothing.
        Assert.DoesNotContain("Sound: point", g.Send("tap " + g.BallCup()));
        // Twelve seconds after Play the shuffle is over; PlayTo waits 11 s for the same reason.
        Assert.Contains("Sound: point1", g.Send("wait 9;tap " + g.BallCup()));
        var s = g.Send("wait 2.5;show");
        Assert.Contains("gamePlayScore: 1", s);
        Assert.DoesNotContain("ballView", s); // hidden again: the next shuffle runs
        Assert.Contains("Sound: gameOver1", g.Lose());
        s = g.Send("show");
        Assert.Contains("menuScoreValue: 1", s);
        Assert.Contains("menuHighScoreValue: 1", s);
        g.Send("Buttons.Play");
        g.Lose();
        // Start uses only the settings passed to it, so ADS_LOAD_FAILS is given again; the last
        // score 0 and the best 1 were saved.
        s = g.Start("ADS_LOAD_FAILS=1") + g.Send("show");
        Assert.Contains("menuScoreValue: 0", s);
        Assert.Contains("menuHighScoreValue: 1", s);
    }

    [Fact]
    public void TutorialComesOnFirstPlayOrByButtonAndAPickFinishesIt()
    {
        // No Ready here: the tutorial is unfinished, so the first Play opens it.
        using var g = new GameRun();
        Assert.Contains("gameCanvas/tutorial", g.Send("Buttons.CancelUpdateInfo;wait 1;Buttons.Play;wait 1;show"));
        Assert.Contains("menuCanvas/play", g.Send("Buttons.CancelTutorial;wait 2;show"));
        var s = g.Send("Buttons.Play;wait 11;show"); // cancelled, not finished: it comes back
        Assert.Contains("gameCanvas/tutorial", s);
        Assert.Contains("GamePlay/tutorialHand", s);
        // A fixed cup, not the one BallCup finds, still ends the tutorial.
        Assert.Contains("menuCanvas/play", g.Send("tap Cup3;wait 3;show"));
        s = g.Send("Buttons.Play;wait 1;show");
        Assert.DoesNotContain("tutorial", s);
        Assert.Contains("gamePlayScore: 0", s);
        g.Start();
        Assert.Contains("gameCanvas/tutorial", g.Send("Buttons.Tutorial;wait 1;show"));
    }

    [Fact]
    public void PauseFreezesTheRoundThenResumesOrGoesHome()
    {
        using var g = GameRun.Ready();
        Assert.Contains("UIPAUSEImage", g.Send("Buttons.Play;wait 2;Buttons.Pause;show"));
        // 20 s paused do not count: right after resuming the shuffle still runs and a pick does nothing.
        g.Send("wait 20;Notification.Submit false;wait 1");
        // Submit false resumed the round; one second on, the shuffle still runs, so this pick
        // scores nothing.
        var s = g.Send("tap " + g.BallCup() + ";show");
        Assert.DoesNotContain("Sound: point", s);
        Assert.DoesNotContain("UIPAUSEImage", s);
        Assert.Contains("Sound: point1", g.Send("wait 9;tap " + g.BallCup()));
        Assert.Contains("UIPAUSEImage", g.Send("wait 1;key Escape;show"));
        // Submit true ends the game from the pause popup and returns to the menu.
        var menu = g.Send("Notification.Submit true;wait 2;show");
        Assert.Contains("menuCanvas/play", menu);
        Assert.Contains("menuScoreValue: 1", menu); // the game left through the pause popup counts
        Assert.Contains("menuHighScoreValue: 1", menu);
        Assert.Contains("UIPAUSEImage", g.Send("Buttons.Play;wait 1;background;show"));
    }

    [Fact]
    public void RevivalVideoPlaysOnFromTheLastScoreAndIsOfferedOncePerRun()
    {
        // No ADS_LOAD_FAILS here, so losing at score 1 brings the revival offer.
        using var g = GameRun.Ready();
        g.Send("Buttons.Play");
        g.PlayTo(1);
        g.Lose();
        Assert.Contains("UIRevivalImage", g.Send("show"));
        // Submit accepts the offer; after the reward video the round resumes with score 1 kept.
        var s = g.Send("Notification.Submit;wait 4;show");
        Assert.Contains("reward video shown", s);
        Assert.Contains("gamePlayScore: 1", s);
        // point2: the next right pick counts on from the kept score.
        Assert.Contains("Sound: point2", g.PlayTo(1));
        g.Lose();
        s = g.Send("show"); // the second game over of the revived run: no offer, straight to the menu
        Assert.DoesNotContain("UIRevivalImage", s);
        Assert.Contains("menuScoreValue: 2", s);
    }

    [Fact]
    public void RevivalNoReturnsToTheMenuAndAVideoClosedEarlyShowsTheError()
    {
        using var g = GameRun.Ready();
        g.Send("Buttons.Play");
        g.PlayTo(1);
        g.Lose();
        // ClosePopUp declines the offer and goes to the menu with score 1.
        var s = g.Send("Notification.ClosePopUp;wait 3;show");
        Assert.DoesNotContain("UIRevivalImage", s);
        Assert.Contains("menuScoreValue: 1", s);
        // The data folder is kept, so there is no notice or tutorial to skip; with this setting
        // the accepted video ends in the error image.
        g.Start("ADS_VIDEO_CLOSED_EARLY=1");
        g.Send("Buttons.Play");
        g.PlayTo(1);
        g.Lose();
        s = g.Send("Notification.Submit;wait 4;show");
        Assert.Contains("reward video shown", s);
        Assert.Contains("UIErrorImage", s);
    }

    [Fact]
    public void PeriodicRevivalButtonReloadsPlaysTheVideoAndGoesOnFromTheLastScore()
    {
        using var g = GameRun.Ready();
        for (int i = 0; i < 4; i++)
        {
            g.Send("Buttons.Play");
            g.Lose();
        }
        g.Send("CrossPromotion.HideInterstitialAd;wait 1;Buttons.Play"); // the 4th game over brought the house ad
        g.PlayTo(1);
        g.Lose(); // the 5th game: a rate prompt is due, so the revival waits on the menu
        // Closing the rate prompt leaves the periodic revival button on the menu.
        Assert.Contains("menuCanvas/priodicRevival", g.Send("Notification.ClosePopUp;wait 1;show"));
        var s = g.Send("Buttons.RevivalWithAd;wait 2;show");
        Assert.Contains("reward video shown", s);
        Assert.Contains("gamePlayScore: 1", s);
        Assert.DoesNotContain("priodicRevival", s);
    }

    [Fact]
    public void AutoPlayFromAnotherSceneStartsAGameAtOnce()
    {
        using var g = GameRun.Ready();
        // Language leaves for another scene; AutoPlay there loads scene 0 and starts a round at
        // once, skipping the menu.
        var s = g.Send("Buttons.Language;wait 1;Buttons.AutoPlay;wait 2;show");
        Assert.Contains("Scene 0", s);
        Assert.Contains("gamePlayScore: 0", s);
        Assert.DoesNotContain("menuCanvas", s);
        Assert.NotNull(g.BallCup());
    }

    [Fact]
    public void EscapeClosesPopupsFirstThenPausesCancelsTheTutorialGoesBackOrAsksToExit()
    {
        using var g = new GameRun();
        Assert.DoesNotContain("UpdateInfo/", g.Send("key Escape;wait 1;show"));
        // With nothing open on the menu, Escape asks to exit.
        Assert.Contains("UIPopUpTitle: EXIT", g.Send("key Escape;show"));
        Assert.DoesNotContain("Notification/canvas", g.Send("key Escape;wait 1;show"));
        Assert.Contains("menuCanvas/play", g.Send("Buttons.Tutorial;wait 1;key Escape;wait 2;show"));
        Assert.Contains("Scene 0", g.Send("Buttons.Language;wait 1;key Escape;wait 1;show"));
        g.Send("Buttons.Play;wait 11;tap Cup1;wait 3"); // finishes the tutorial
        Assert.Contains("UIPAUSEImage", g.Send("Buttons.Play;wait 1;key Escape;show"));
        var s = g.Send("key Escape;wait 1;show");
        Assert.DoesNotContain("Notification/canvas", s);
        Assert.Contains("gamePlayScore: 0", s);
    }

    [Fact]
    public void LoadingPanelShowsDuringASceneChangeAndHidesAfter()
    {
        using var g = new GameRun();
        // Right after Language the old scene is still loaded and the loading panel shows.
        var s = g.Send("Buttons.Language;show");
        Assert.Contains("Scene 0", s);
        Assert.Contains("Navigation/canvas/loadingPanel", s);
        s = g.Send("wait 1;show");
        Assert.Contains("Scene 2", s);
        Assert.DoesNotContain("loadingPanel", s);
    }

    [Fact]
    public void ScoreMilestonesBringMoreCupsAndAchievements()
    {
        using var g = GameRun.Ready();
        g.Send("Buttons.Play");
        // Four points: no achievement yet, and Cup4 is still absent.
        Assert.DoesNotContain("achievement", g.PlayTo(4));
        Assert.DoesNotContain("Cup4", g.Send("wait 2;show"));
        Assert.Contains("achievement unlocked ACHIEVEMENT_5_ID_PLACEHOLDER", g.PlayTo(1));
        var s = g.Send("wait 2;show");
        Assert.Contains("CupManager/Cup4", s);
        Assert.DoesNotContain("Cup5", s);
        // Five more points, for a score of 10, bring the 10-point achievement and a fifth cup.
        Assert.Contains("achievement unlocked ACHIEVEMENT_10_ID_PLACEHOLDER", g.PlayTo(5));
        Assert.Contains("CupManager/Cup5", g.Send("wait 2;show"));
    }
}

/// <summary>
/// One xUnit collection runs these tests one at a time, as they share static singletons,
/// Time.timeScale and engine frames.
/// </summary>
[Collection("InProcess")]
public class GameplayTestsInProcess
{
    [Fact]
    public void ShuffleOfFiveCupsLeavesEachOnItsOwnLocation()
    {
        Time.timeScale = 1;
        var pm = new GameObject("PurchaseManager");
        pm.SetActive(false); // CupManager.Start reads its mesh; never woken
        PurchaseManager.Instance = pm.AddComponent<PurchaseManager>();
        var cm = CupManager.Instance = new GameObject("CupManager").AddComponent<CupManager>();
        cm.cups = new Cup[5];
        for (int i = 0; i < 5; i++)
        {
            var c = cm.cups[i] = new GameObject("Cup" + i).AddComponent<Cup>();
            c.transform.SetParent(cm.transform, false);
            c.location = new[] { LOCATIONS.LEFT, LOCATIONS.MIDDLE, LOCATIONS.RIGHT, LOCATIONS.FAR_LEFT, LOCATIONS.FAR_RIGHT }[i];
            // x = location * 0.5 - 1: location values 0 to 4 give -1 to 1 in steps of 0.5, so for
            // example 3 gives 0.5.
            c.transform.localPosition = new Vector3((int)c.location * 0.5f - 1, 0, 0);
            c.cupMeshFilter = c.gameObject.AddComponent<MeshFilter>();
            // Only three cups are active; the other two still hold their locations.
            c.gameObject.SetActive(i < 3);
        }
        var ball = Ball.Instance = new GameObject("Ball").AddComponent<Ball>();
        ball.ballView = new GameObject("ballView");
        var cam = CameraMove.Instance = new GameObject("Camera").AddComponent<CameraMove>();
        // Set through a static call, so it is reset to 0 at the end for later tests.
        Difficulty.SetDifficulty(10);
        cm.Move();
        // Whenever no cup moves, every cup stands where its location says, each on its own.
        float[] last = null;
        int rests = 0;
        for (int f = 0; f < 900; f++)
        {
            EngineHost.Frame();
            // Rounded to three decimals so float noise does not count as movement; equal values on
            // consecutive frames count as a rest.
            var x = cm.cups.Select(c => (float)Math.Round(c.transform.localPosition.x, 3)).ToArray();
            if (last != null && x.SequenceEqual(last))
            {
                rests++;
                // At rest the x values are exactly the five slots, with each cup on its own
                // location's x.
                Assert.Equal(new[] { -1f, -0.5f, 0f, 0.5f, 1f }, x.OrderBy(v => v));
                foreach (var c in cm.cups) Assert.Equal((int)c.location * 0.5f - 1, c.transform.localPosition.x, 3);
            }
            last = x;
        }
        Assert.True(cm.isAutoMoveEnd);
        Assert.True(rests > 100);
        foreach (var o in new[] { pm, cm.gameObject, ball.gameObject, ball.ballView, cam.gameObject }) UnityEngine.Object.Destroy(o);
        Difficulty.SetDifficulty(0);
        // One more frame, as Unity removes destroyed objects only at the end of a frame.
        EngineHost.Frame();
    }

    [Fact]
    public void LoadingIndicatorHidesWithItsBackdropAndCanvas()
    {
        var n = new GameObject("Notification").AddComponent<Notification>();
        n.canvas = new GameObject("canvas");
        n.NotificationPanel = new GameObject("NotificationPanel").AddComponent<Image>();
        n.UIParentProgressBar = new GameObject("UIParentProgressBar");
        n.UIProgressBarLoading = new GameObject("UIProgressBarLoading");
        n.UIProgressBarPanel = new GameObject("UIProgressBarPanel").AddComponent<Image>();
        bool shown = false;
        n.ShowProgressBar(s => shown = s);
        for (int f = 0; f < 60; f++) EngineHost.Frame();
        // Shown means the callback got true, the canvas is active and the backdrop is fully
        // opaque.
        Assert.True(shown && n.canvas.activeSelf && n.NotificationPanel.color.a == 1);
        n.HideProgressBar();
        for (int f = 0; f < 60; f++) EngineHost.Frame();
        Assert.False(n.canvas.activeSelf || n.UIParentProgressBar.activeSelf);
        Assert.True(n.NotificationPanel.color.a <= 0);
        // Only the backdrop fades; the bar's own panel keeps alpha 1.
        Assert.Equal(1f, n.UIProgressBarPanel.color.a);
        foreach (var o in new[] { n.gameObject, n.canvas, n.NotificationPanel.gameObject, n.UIParentProgressBar, n.UIProgressBarLoading, n.UIProgressBarPanel.gameObject })
            UnityEngine.Object.Destroy(o);
        // Clears the static Instance so later in-process tests cannot reach the destroyed
        // Notification.
        Notification.Instance = null;
        EngineHost.Frame();
    }
}
