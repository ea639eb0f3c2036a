/*
 * A scene loader with a fading overlay, plus the Escape-key and app-pause handling. LoadLevel
 * starts a coroutine that fades the panel in and then loads the scene; the sceneLoaded handler
 * fades it out again unless the caller passed autoEnd false. With autoEnd false, the panel stays
 * up and isInLoading stays true until EndLoadingLevel is called. Until then, new LoadLevel calls
 * and Escape presses are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Navigation : MonoBehaviour
{
    public static Navigation Instance;

    /// <summary>
    /// Each value is cast to int and used as the scene build index (GAMEPLAY 0, PURCHASE 1,
    /// LANGUAGE 2, FORTUNE_WHEEL 3), so reordering the enum changes which scene loads.
    /// </summary>
    public enum LEVEL
    {
        GAMEPLAY,
        PURCHASE,
        LANGUAGE,
        FORTUNE_WHEEL
    }

    public Canvas canvas;
    public Image loadingPanel;
    public bool isDebug;
    public bool isInLoading;
    private bool isToEndAutomateically;
    public float loadingSpeed = 0.1f;

    private void Awake()
    {
        // Only the first instance registers; any later copy keeps running, but Instance still
        // points at the first.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void LoadLevel(LEVEL levelNo, bool autoEnd = true)
    {
        // A request made while a load is running is dropped, not queued.
        if(!isInLoading)
        {
            StartCoroutine(StartLoading((int)levelNo, autoEnd));
        }
    }

    private void Update()
    {
        // The branches are tested in order, so one press closes only the first open overlay found;
        // e.g. with a notification and the update info both open, only the notification closes.
        if (Input.GetKeyUp(KeyCode.Escape) && !isInLoading)
        {
            if (Notification.isOpened)
            {
                Notification.Instance.ClosePopUp();
            }
            else if (NewUpdateInfo.isOpen)
            {
                NewUpdateInfo.Instance.CloseUpdateInfo();
            }
            else if (CrossPromotion.IsShowingInterstitialAd())
            {
                CrossPromotion.CloseInterstitialAd();
            }
            else if (CrossPromotion.IsShowingMoreGames())
            {
                CrossPromotion.CloseMoreGames();
            }
            else if (GlobalData.isInGamePlay && !GlobalData.isInTutorial && !GlobalData.isInPause)
            {
                Manage.Instance.DoPause();
            }
            else if (GlobalData.isInTutorial)
            {
                Manage.Instance.CancleTutorial();
            }
            else if (FortuneWheel.isResultOpen)
            {
                FortuneWheel.Instance.CloseResult();
            }
            else if (!GamePlay.Instance.isPlayed)
            {
                Back();
            }
        }
    }

    public void Back()
    {
        // Index 0 is the gameplay scene: from there Back asks whether to quit, and from any other
        // scene it returns to gameplay.
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            Notification.Instance.OpenPopUp(
                Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.exit)),
                Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.quit_game)),
                Notification.TYPE.EXIT
            );
        }
        else
        {
            // The game-over flag is cleared before the reload so the gameplay scene does not start
            // in that state.
            GlobalData.isInGameOver = false;
            LoadLevel(LEVEL.GAMEPLAY);
        }
    }

    void OnApplicationPause()
    {
        if (GlobalData.isInGamePlay)
        {
            Manage.Instance.DoPause();
        }
    }

    IEnumerator StartLoading(int level, bool autoEnd)
    {
        isInLoading = true;
        isToEndAutomateically = autoEnd;
        canvas.gameObject.SetActive(true);
        // Alpha is forced to 0 first, so the fade always starts from transparent whatever the
        // panel was left at.
        Color loadingScreenColor = loadingPanel.color;
        loadingScreenColor.a = 0;
        loadingPanel.color = loadingScreenColor;
        yield return StartCoroutine(Actions._FadeTo(loadingPanel, 1.0f, loadingSpeed));
        // The scene switches only after the fade reaches full opacity, so the switch stays hidden
        // behind the panel.
        SceneManager.LoadScene(level);
    }

    IEnumerator EndLoading()
    {
        yield return StartCoroutine(Actions._FadeTo(loadingPanel, 0.0f, loadingSpeed));
        canvas.gameObject.SetActive(false);
        // Automatic ending is restored as the default, so the next load ends by itself unless it
        // asks otherwise.
        isToEndAutomateically = true;
        isInLoading = false;
    }

    public void EndLoadingLevel()
    {
        StartCoroutine(EndLoading());
    }

    private void OnEnable()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // When this is false, the panel stays up after the load until EndLoadingLevel is called.
        if(isToEndAutomateically)
        {
            EndLoadingLevel();
        }
    }
}
