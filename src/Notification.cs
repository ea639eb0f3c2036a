/*
 * Shows a modal notification layer on one canvas, either a pop-up whose buttons, icon and
 * follow-up action depend on a TYPE, or a loading progress bar. OpenPopUp lays out the pop-up and
 * stores the chosen TYPE in CURRENT_ACTION, and Submit and ClosePopUp later read that value to
 * decide what the confirm or dismiss path does. The static isOpened flag is shared by both parts,
 * so hiding the progress bar leaves the backdrop and canvas up while a pop-up is showing. Showing
 * and hiding run as coroutines that chain tweens between fixed waits and report completion through
 * bool callbacks, and isClicked blocks repeated Submit calls until a close callback clears it.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using com.ralvetro.services.Analytics;

public class Notification : TimeScaleIndependentUpdate
{
    public enum TYPE
    {
        ERROR,
        SUCCESS,
        RATE,
        REVIVAL,
        ERROR_REVIVAL,
        PAUSE,
        EXIT
    }

    /// <summary>
    /// Set by the first Awake only and never cleared here, so callers reach whichever instance woke
    /// first.
    /// </summary>
    public static Notification Instance;
    /// <summary>
    /// Static and shared with the progress bar code; OpenPopUp sets it at once, but it only goes
    /// false at the very end of the closing coroutine, after both close waits.
    /// </summary>
    public static bool isOpened;
    /// <summary>
    /// Written only by OpenPopUp; an early return there leaves the previous action in place, which
    /// ClosePopUp and Submit will then act on.
    /// </summary>
    public TYPE CURRENT_ACTION;
    public GameObject canvas;
    public Image NotificationPanel;

    [Header("Popup")]
    public Text UIPopUpTitle;
    public Text UIPopUpDescription;
    public GameObject UIParentPopUp;
    public GameObject UIRateImage;
    public GameObject UIRevivalImage;
    public GameObject UISuccessImage;
    public GameObject UIErrorImage;
    public GameObject UIPAUSEImage;
    public Image UISound;
    /// <summary>
    /// Index 0 and 1 form the two-choice pair used by RATE, REVIVAL and EXIT, index 2 is the single
    /// button for ERROR, SUCCESS, ERROR_REVIVAL and PAUSE, and 3 and 4 appear only in PAUSE, so the
    /// array needs at least five entries and buttonTexts at least three.
    /// </summary>
    public GameObject[] buttons;
    public Text[] buttonTexts;

    [Header("Progressbar")]
    public GameObject UIParentProgressBar;
    public GameObject UIProgressBarLoading;
    public Image UIProgressBarPanel;

    /// <summary>
    /// Set by Submit and cleared only inside close callbacks, so a second tap during the close
    /// animation is ignored.
    /// </summary>
    bool isClicked;

    protected override void Awake()
    {
        // A later instance neither replaces the stored one nor destroys itself.
        if (Instance == null)
        {
            Instance = this;
        }
        // Runs outside the singleton check, so a duplicate instance clears this inherited flag
        // too.
        pauseWhenGameIsPaused = false;
    }

    protected override void Update()
    {
        base.Update();
    }

#region ProgressBar
    public void ShowProgressBar(System.Action<bool> isShowing)
    {
        // The callback is invoked unconditionally with true once both zoom steps finish, so it
        // must not be null.
        StartCoroutine(_ShowingProgressBar((isShown) =>
        {
            isShowing(isShown);
        }));
    }

    public void HideProgressBar()
    {
        StartCoroutine(_HidingProgressBar());
    }
#endregion

#region popup
    public void OpenPopUp(string title, string description, TYPE T)
    {
        // Nothing is changed while a level is loading, so no canvas, flag or action is touched.
        if (Navigation.Instance.isInLoading)
            return;

        isOpened = true;

        canvas.SetActive(true);
        NotificationPanel.DOFade(1f, 0.2f);

        UIPopUpTitle.text = title;
        UIPopUpDescription.text = description;

        // Every case repeats the same pattern: set the button layout and localized labels, record
        // the action, show exactly one icon, then animate; only the combination differs.
        switch (T)
        {
            case TYPE.ERROR:
                buttons[0].SetActive(false);
                buttons[1].SetActive(false);
                buttons[2].SetActive(true);
                buttons[3].SetActive(false);
                buttons[4].SetActive(false);
                buttonTexts[2].text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.ok));

                CURRENT_ACTION = TYPE.ERROR;
                UISuccessImage.SetActive(false);
                UIRevivalImage.SetActive(false);
                UIErrorImage.SetActive(true);
                UIRateImage.SetActive(false);
                UIPAUSEImage.SetActive(false);

                StartCoroutine(_ShowingPopUp());
                break;
        
            case TYPE.SUCCESS:
                buttons[0].SetActive(false);
                buttons[1].SetActive(false);
                buttons[2].SetActive(true);
                buttons[3].SetActive(false);
                buttons[4].SetActive(false);
                buttonTexts[2].text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.ok));

                CURRENT_ACTION = TYPE.SUCCESS;
                UISuccessImage.SetActive(true);
                UIRevivalImage.SetActive(false);
                UIErrorImage.SetActive(false);
                UIPAUSEImage.SetActive(false);
                UIRateImage.SetActive(false);

                StartCoroutine(_ShowingPopUp());
                break;

            case TYPE.RATE:
                buttons[0].SetActive(true);
                buttons[1].SetActive(true);
                buttons[2].SetActive(false);
                buttons[3].SetActive(false);
                buttons[4].SetActive(false);
                buttonTexts[0].text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.yes));
                buttonTexts[1].text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.later));

                CURRENT_ACTION = TYPE.RATE;
                UISuccessImage.SetActive(false);
                UIRevivalImage.SetActive(false);
                UIErrorImage.SetActive(false);
                UIRateImage.SetActive(true);
                UIPAUSEImage.SetActive(false);

                StartCoroutine(_ShowingPopUp());
                break;

            case TYPE.REVIVAL:
                buttons[0].SetActive(true);
                buttons[1].SetActive(true);
                buttons[2].SetActive(false);
                buttons[3].SetActive(false);
                buttons[4].SetActive(false);
                buttonTexts[0].text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.resume));
                buttonTexts[1].text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.no));

                CURRENT_ACTION = TYPE.REVIVAL;
                UISuccessImage.SetActive(false);
                UIRevivalImage.SetActive(true);
                UIErrorImage.SetActive(false);
                UIRateImage.SetActive(false);
                UIPAUSEImage.SetActive(false);
                StartCoroutine(_ShowingPopUp());
                break;

            // Same layout and error icon as ERROR; only the recorded action differs, which makes
            // Submit reload the gameplay level instead of just closing.
            case TYPE.ERROR_REVIVAL:
                buttons[0].SetActive(false);
                buttons[1].SetActive(false);
                buttons[2].SetActive(true);
                buttons[3].SetActive(false);
                buttons[4].SetActive(false);
                buttonTexts[2].text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.ok));

                CURRENT_ACTION = TYPE.ERROR_REVIVAL;
                UISuccessImage.SetActive(false);
                UIRevivalImage.SetActive(false);
                UIErrorImage.SetActive(true);
                UIRateImage.SetActive(false);
                UIPAUSEImage.SetActive(false);
                StartCoroutine(_ShowingPopUp());
                break;

            // PAUSE is the only case that enables buttons 3 and 4 and the only one that snaps the
            // panel and scale into place through ShowingPopUP instead of running the grow
            // animation.
            case TYPE.PAUSE:
                buttons[0].SetActive(false);
                buttons[1].SetActive(false);
                buttons[2].SetActive(true);
                buttons[3].SetActive(true);
                buttons[4].SetActive(true);
                buttonTexts[2].text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.resume));

                CURRENT_ACTION = TYPE.PAUSE;
                UISuccessImage.SetActive(false);
                UIRevivalImage.SetActive(false);
                UIErrorImage.SetActive(false);
                UIRateImage.SetActive(false);
                UIPAUSEImage.SetActive(true);
                UIPAUSEImage.transform.localScale = PV.V_1_1_1;
                ShowingPopUP();
                break;

            // EXIT reuses the error icon with a yes/no pair; only the yes path through Submit
            // quits.
            case TYPE.EXIT:
                buttons[0].SetActive(true);
                buttons[1].SetActive(true);
                buttons[2].SetActive(false);
                buttons[3].SetActive(false);
                buttons[4].SetActive(false);
                buttonTexts[0].text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.yes));
                buttonTexts[1].text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.no));

                CURRENT_ACTION = TYPE.EXIT;
                UISuccessImage.SetActive(false);
                UIRevivalImage.SetActive(false);
                UIErrorImage.SetActive(true);
                UIRateImage.SetActive(false);
                UIPAUSEImage.SetActive(false);

                StartCoroutine(_ShowingPopUp());
                break;
        }
    }

    /// <summary>
    /// The dismiss path: side effects for the recorded action happen right away, before the close
    /// animation starts.
    /// </summary>
    public void ClosePopUp()
    {
        // Resuming first means a pop-up closed while time is frozen leaves the game running again.
        if(Time.timeScale == 0)
            Manage.Instance.DoResume();

        // Dismissing a revival offer returns to the menu without setting Manage.isToRevive, unlike
        // the confirm path in Submit.
        if (CURRENT_ACTION == TYPE.REVIVAL)
        {
            Manage.Instance.ReturnToMenu();
        }

        if (CURRENT_ACTION == TYPE.RATE)
        {
            // GetInt yields 0 for a missing key, so with no stored value and RATE_GAME_PLAY_COUNT
            // of 5 the counter becomes 5, and a stored 3 becomes 8.
            int counter = PlayerPrefs.GetInt(CONSTANT.RATE_AT_GAMEPLAY_KEY);
            counter += CONSTRAIN.RATE_GAME_PLAY_COUNT;
            PlayerPrefs.SetInt(CONSTANT.RATE_AT_GAMEPLAY_KEY, counter);
        }

        StartCoroutine(_ClosingPopUp((isClosed) =>
        {
            GlobalData.isInPause = false;
            isClicked = false;
        }));
        
    }

    /// <summary>
    /// Unlike the parameterless overload, this one only animates and forwards the result, with no
    /// resume, flag reset or action-specific work.
    /// </summary>
    public void ClosePopUp(System.Action<bool> done)
    {
        StartCoroutine(_ClosingPopUp((isClosed) =>
        {
            done(isClosed);
        }));
    }

    /// <summary>
    /// The confirm path; loadMainMenu is read only in the PAUSE branch.
    /// </summary>
    public void Submit(bool loadMainMenu = false)
    {
        if (!isClicked)
        {
            isClicked = true;
            switch (CURRENT_ACTION)
            {
                case TYPE.ERROR:    //Forced to leave the game
                    ClosePopUp((isClosed) =>
                    {
                        isClicked = false;
                    });
                    break;
                case TYPE.SUCCESS:  //Game has been cleared.Return to the Gameplay level to restart.
                    ClosePopUp((isClosed) =>
                    {
                        isClicked = false;
                    });
                    break;
                case TYPE.RATE:     //If you are playing consecutively,show the RATE GAME panel except for the first time  
                    ClosePopUp((isClosed) =>
                    {
                        RateApp.Instance.Rate();
                        isClicked = false;
                        RateApp.isNeedToShowRate = false;
                    });
                    break;
                // Sets the revive flag before ReturnToMenu, which is the same call the dismiss
                // path makes; the flag is what tells the two apart.
                case TYPE.REVIVAL: //Revival from game over
                    ClosePopUp((isClosed) =>
                    {
                        AnalyticsService.Report("Expert_Revival_Took_By_Video");
                        Manage.isToRevive = true;
                        Manage.Instance.ReturnToMenu();
                        isClicked = false;
                    });
                    break;
                case TYPE.ERROR_REVIVAL : //Revival Failed
                    ClosePopUp((isClosed) =>
                    {
                        isClicked = false;
                        Navigation.Instance.LoadLevel(Navigation.LEVEL.GAMEPLAY, true);
                    });
                    break;

                // Resumes before the close animation starts, and when loadMainMenu is set it
                // clears the game-state flags and reloads the gameplay level right away without
                // waiting for the close to finish.
                case TYPE.PAUSE://Confirmation window at gameplay - OK button
                    Manage.Instance.DoResume();
                    ClosePopUp((isClosed) =>
                    {
                        GlobalData.isInPause = false;
                        isClicked = false;
                    });
                    if (loadMainMenu)
                    {
                        GlobalData.isInGamePlay = false;
                        GlobalData.isInGameOver = false;
                        GlobalData.isInTutorial = false;
                        Navigation.Instance.LoadLevel(Navigation.LEVEL.GAMEPLAY, true);
                    }
                    break;
                case TYPE.EXIT://Confirmation to exit the game - OK button
                    ClosePopUp((isClosed) =>
                    {
                        GlobalData.isInPause = false;
                        isClicked = false;
                    });
                    // Quit is requested right after the close starts; in the Unity editor the call
                    // has no effect, so the pop-up simply closes there.
                    Application.Quit();
                    break;
            }
        }
    }

    public void ButtonSound()
    {
        SoundManager.Instance.PlaySound(SoundManager.Instance.button);
    }

    public void ToggleSound()
    {
        SoundManager.Instance.ToggleSound();
    }
#endregion
        

    /// <summary>
    /// Snaps the canvas, backdrop colour and pop-up scale into their shown state with no animation
    /// or wait.
    /// </summary>
    void ShowingPopUP()
    {
        canvas.SetActive(true);
        NotificationPanel.color = Colors.Alpha(NotificationPanel.color, 255);
        UIParentPopUp.transform.localScale = PV.V_1_1_1;
    }

    IEnumerator _ShowingProgressBar(System.Action<bool> isShown)
    {
        // Fades the backdrop in, shows the bar, then zooms the loading graphic up and back with a
        // wait after each step before reporting success.
        canvas.SetActive(true);
        StartCoroutine(Actions._FadeTo(NotificationPanel, 1f, 0.2f));
        UIParentProgressBar.SetActive(true);
        StartCoroutine(Actions._ZoomTo(UIProgressBarLoading, PV.V_1P3_1P3_1P3, 0.2f, null));
        yield return PV.W_P2;
        StartCoroutine(Actions._ZoomTo(UIProgressBarLoading, PV.V_1_1_1, 0.2f, null));
        yield return PV.W_P2;
        isShown(true);
    }

    /// <summary>
    /// Zooms the loading graphic up and then down to zero, waiting between steps, before the bar
    /// object is turned off.
    /// </summary>
    IEnumerator _HidingProgressBar()
    {
        StartCoroutine(Actions._ZoomTo(UIProgressBarLoading, PV.V_1P3_1P3_1P3, 0.2f, null));
        yield return PV.W_P2;
        StartCoroutine(Actions._ZoomTo(UIProgressBarLoading, PV.V_0_0_0, 0.2f, null));
        // The backdrop that the show faded in goes, unless a pop-up is still open on it.
        if (!isOpened)
            StartCoroutine(Actions._FadeTo(NotificationPanel, -0.1f, 0.2f));
        yield return PV.W_P2;

        UIParentProgressBar.SetActive(false);
        if (!isOpened)
            canvas.SetActive(false);
    }

    /// <summary>
    /// The pop-up grows to 1.3 and then settles at 1; since closing leaves its scale at 0, a
    /// reopened pop-up grows out of nothing.
    /// </summary>
    IEnumerator _ShowingPopUp()
    {

        UIParentPopUp.transform.DOScale(1.3F, 0.2f);
        yield return PV.W_P2;
        UIParentPopUp.transform.DOScale(1f, 0.2f);
    }

    IEnumerator _ClosingPopUp(System.Action<bool> isClosed)
    {
        // Cleared on every close through either overload, not only for RATE.
        RateApp.isNeedToShowRate = false;

        // The bulge is skipped when no pop-up is marked open, but the shrink, fade and canvas
        // shutdown below still run.
        if (isOpened)
        {
            UIParentPopUp.transform.DOScale(1.3F, 0.2f);
        }

        yield return PV.W_P2;

        UIParentPopUp.transform.DOScale(0, 0.2f);
        NotificationPanel.DOFade(-0.1f, 0.2f);

        yield return PV.W_P2;
        isOpened = false;
        canvas.SetActive(false);
  
        // Always reports true; nothing in the coroutine can report a failed close.
        isClosed(true);
        yield return null;
    }
}
