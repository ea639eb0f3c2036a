/*
 * Keeps the menu canvas and the in-game canvas in step and shows the player's currency balance and
 * score on them. Awake hides the game canvas, and the menu too when auto-play is on, then fills
 * both balance texts. HideMenu swaps to the game canvas, writes the score and reports back through
 * a callback. A store event keeps the menu balance current while the component is enabled.
 */
using com.ralvetro.services.Analytics;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ContextMenu : MonoBehaviour 
{
	/// <summary>
	/// Only the first Awake sets this, so later copies never replace it.
	/// </summary>
	public static ContextMenu Instance;

	[Header("Menu UI")]
    public Canvas menuCanvas;
    public Image bg;
    public GameObject logo;
    public GameObject play;
    public GameObject hsHolder;
    public GameObject gameOverScore;
    public GameObject ScoreMenu;
    public GameObject RubyInfoMenu;
    public GameObject priodicRevival;
    public GameObject hsParticle;
    public GameObject top;
    public GameObject offers;
    public Image playImage;
    public GameObject unlockCharacter;
    public GameObject buttom;
    public Image UISound;
    public Text menuRubyBalance;
    public Text menuScoreValue;
    public Text menuHighScoreValue;
    public Animator rubyInfoMenuAnimator;

    [Header("Game UI")]
    public Canvas gameCanvas;
    public GameObject gameRubyInfo;
    public Image UIRuby;
    public Text gameRubyBalance;
    public Text gamePlayScore;
    public GameObject pause;
    public GameObject tutorial;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}

        if (GlobalData.isToAutoPlay)
        {
            menuCanvas.gameObject.SetActive(false);
        }

        gameCanvas.gameObject.SetActive(false);

        // Both texts read the same balance here, but only the menu text is refreshed later by
        // OnCurrencyBalanceChanged.
        menuRubyBalance.text = IStore.GetBalance("vc").ToString();
        gameRubyBalance.text = IStore.GetBalance("vc").ToString();

        SetButtons();
    }

    void Start()
    {
        SoundManager.Instance.CheckSound();

        // Parse throws if the stored play count is not an integer string; a count of zero or less
        // hides the score and currency panels.
        if (System.Int32.Parse(Stat.GetTotalGamePlayed()) <= 0) // Disable gameOverScore for first time playing
        {
            gameOverScore.SetActive(false);
            RubyInfoMenu.SetActive(false);
        }
    }

    public void SetButtons(bool showPriodicRevival = false)
    {
        priodicRevival.SetActive(showPriodicRevival);
    }

    public void HideMenu(System.Action<bool> isHidden)
    {
        StartCoroutine(_Hiding(isHidden));
    }


    /// <summary>
    /// The canvases switch before the yield and the score is written after it. The callback is
    /// always given true in this code.
    /// </summary>
    IEnumerator _Hiding(System.Action<bool> isDone)
    {
        hsParticle.SetActive(false);
        gameCanvas.gameObject.SetActive(true);        
        menuCanvas.gameObject.SetActive(false);

        yield return PV.W_P2;
        
        // During the tutorial the score text is left as it was.
        if (!GlobalData.isInTutorial)
        {
            gamePlayScore.text = ScoreManager.score.ToString();
        }

        isDone(true);
    }

    /// <summary>
    /// Subscribing here and removing the handler in OnDisable stops the store from calling back
    /// into a disabled or destroyed menu.
    /// </summary>
    void OnEnable()
    {
        Soomla.Store.StoreEvents.OnCurrencyBalanceChanged += OnCurrencyBalanceChanged;
    }

    void OnDisable()
    {
        Soomla.Store.StoreEvents.OnCurrencyBalanceChanged -= OnCurrencyBalanceChanged;
    }

    void OnCurrencyBalanceChanged(Soomla.Store.VirtualCurrency currency, int balance, int amountAdded)
    {
        menuRubyBalance.text = IStore.GetBalance("vc").ToString();
    }
}
