/*
 * Picks which reward button the menu shows, pays out currency rewards and unlocks characters.
 * Start clears the offer buttons, checks whether a character can be bought, and one second later
 * runs CheckToShowOffer. That check stores its choice in CURRENT_OFFER, and DoCelebration reads it
 * to decide the payout. The daily timestamp and the first-time flag are kept in PlayerPrefs, so
 * they survive restarts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;
using System.Collections;
using UnityEngine.SceneManagement;

public class IncentiveService : MonoBehaviour {

    public static IncentiveService Instance;

    /// <summary>
    /// Set by CheckToShowOffer and read by DoCelebration to choose the amount and the follow-up
    /// bookkeeping.
    /// </summary>
    public OFFERS CURRENT_OFFER;

    /// <summary>
    /// Example: a claim saved six hours before the next check gives a TotalHours of 6.0, which is
    /// at least 6, so the daily offer shows again.
    /// </summary>
    static readonly int MAX_HOURS_TO_SHOW_DAILY_OFFER = 6;
    /// <summary>
    /// The first-time offer becomes possible only once at least 3 games have been played.
    /// </summary>
    static readonly int MAX_FIRST_TIME_OFFER_COUNTER = 3;

    public GameObject watchAdButton;
    public GameObject freeOfferButton;
    public GameObject success;
    public GameObject success80;
    public GameObject characterOfferButton;
    public GameObject characterUnlockCelebrationButton;
    public MeshFilter itemMeshFilter;

    public ParticleSystem starParticle;
    public ParticleSystem starParticleForCharacter;

    const string DAILY_OFFER_TIME = "DAILY_OFFER_TIME";
    const string FIRST_TIME_OFFER = "IS_BONUS_FIRST_TIME";

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void Start()
    {
        ActiveOfferButton(null);
        CheckToUnlockCharacter();
        // Invoke finds the method by its name string, so renaming CheckToShowOffer stops this call
        // without a compile error.
        Invoke("CheckToShowOffer", 1);
    }

    public void CheckToUnlockCharacter()
    {
        if (IStore.GetBalance("vc") >= GlobalData.ItemPrice && PurchaseManager.Instance.IsToShowPlayer())
        {
            ActiveUnlockCharacterButton(characterOfferButton);
        }
    }

    /// <summary>
    /// The first-time offer takes priority over the daily one. A video being available then
    /// replaces whichever was chosen, and it also sets the first-time flag and saves the current
    /// time as the daily timestamp.
    /// </summary>
    public void CheckToShowOffer()
    {
        if (IsToShowFirstTimeFreeOffer())
        {
            CURRENT_OFFER = OFFERS.FIRST_TIME;
            ActiveOfferButton(freeOfferButton);
        }

        else if (IsToShowDailyOffer())
        {
            CURRENT_OFFER = OFFERS.DAILY;
            ActiveOfferButton(freeOfferButton);
        }

        if (IsToShowVideoAdOffer())
        {
            SetFlagToFirstTimeOffer();
            SaveCurrentTime(DAILY_OFFER_TIME);
            CURRENT_OFFER = OFFERS.WATCH_AD;
            ActiveOfferButton(watchAdButton);
        }
    }

    public void UnlockCharacter()
    {
        // A null mesh leaves the cup, preview and buttons unchanged.
        Mesh unlockedCup = PurchaseManager.Instance.UnlockRandomUniquePlayer();
        
        if (unlockedCup != null)
        {
            itemMeshFilter.mesh = unlockedCup;
            CupManager.Instance.ChangeCupMesh(unlockedCup);
            // Stopping first makes Play restart the burst from the beginning even if it is still
            // running.
            starParticleForCharacter.Stop();
            starParticleForCharacter.Play();
            ActiveUnlockCharacterButton(characterUnlockCelebrationButton);
        }
    }

    /// <summary>
    /// Watch-ad and daily rewards give 25, and daily also restarts its timer. First-time gives 80
    /// and sets its flag so it does not return. Afterwards the unlock check runs again because the
    /// new balance may now reach the item price.
    /// </summary>
    public void DoCelebration()
    {
        switch (CURRENT_OFFER)
        {
            case OFFERS.WATCH_AD:
                IStore.Give("vc", 25);
                ActiveOfferButton(success);
                break;
            case OFFERS.DAILY:
                IStore.Give("vc", 25);
                SaveCurrentTime(DAILY_OFFER_TIME);
                ActiveOfferButton(success);
                break;
            case OFFERS.FIRST_TIME:
                IStore.Give("vc", 80);
                SetFlagToFirstTimeOffer();
                ActiveOfferButton(success80);
                break;
        }

        ShowParticleEffect();

        CheckToUnlockCharacter();
    }

    private void ShowParticleEffect()
    {
        starParticle.Stop();
        starParticle.Play();
        SoundManager.Instance.PlaySound(SoundManager.Instance.celebrate);
    }

    IEnumerator UpdateRuby()
    {
        for (float t = 0; t < 1; )
        {
            // t grows by half of each frame's deltaTime, so the balance text is refreshed every
            // frame for about two seconds.
            t = t + Time.deltaTime / 2f;
            ContextMenu.Instance.gameRubyBalance.text = IStore.GetBalance("vc").ToString();
            yield return null;
        }

        yield return null;
    }

    bool IsToShowFirstTimeFreeOffer()
    {
        if (System.Int32.Parse(Stat.GetTotalGamePlayed()) >= MAX_FIRST_TIME_OFFER_COUNTER)
        {
            // GetInt gives 0 for a missing key, so the offer stays available until
            // SetFlagToFirstTimeOffer stores 1.
            return PlayerPrefs.GetInt(FIRST_TIME_OFFER) == 0;
        }
        return false;
    }

    bool IsToShowDailyOffer()
    {
        string timeString = PlayerPrefs.GetString(DAILY_OFFER_TIME);
        // The first check with no saved time stores the current time and returns false, so the
        // first daily offer appears only six hours later.
        if (timeString == string.Empty)
        {
            SaveCurrentTime(DAILY_OFFER_TIME);
        }

        else 
        {
            DateTime savedTime = GetTime(timeString);
            // Local time is used. If the clock is set back the span is negative and the offer
            // stays hidden.
            DateTime current = System.DateTime.Now;
            TimeSpan span = (current - savedTime);
            if (span.TotalHours >= MAX_HOURS_TO_SHOW_DAILY_OFFER)
            {
                return true;
            }
        }

        return false;
    }

    bool IsToShowVideoAdOffer()
    {
        return AdExpert.Instance.IsVideoAvailable();
    }

    void DisableButton(GameObject button)
    {
        button.SetActive(false);
    }

    /// <summary>
    /// Reads the year_month_day_hour_minute_second format written by SaveCurrentTime. A string with
    /// fewer than six parts or non-numeric parts throws.
    /// </summary>
    DateTime GetTime(string timeString)
    {
        string[] time = timeString.Split('_');
        return new DateTime(System.Int32.Parse(time[0]), System.Int32.Parse(time[1]), System.Int32.Parse(time[2]),
            System.Int32.Parse(time[3]), System.Int32.Parse(time[4]), System.Int32.Parse(time[5]));
    }

    void SetFlagToFirstTimeOffer()
    {
        PlayerPrefs.SetInt(FIRST_TIME_OFFER, 1);
    }

    void SaveCurrentTime(string key)
    {
        // Fields are not zero-padded, and GetTime parses them back as plain integers in the same
        // order.
        string dateToString = System.DateTime.Now.Year + "_" + System.DateTime.Now.Month + "_" + System.DateTime.Now.Day + "_" +
                     System.DateTime.Now.Hour + "_" + System.DateTime.Now.Minute + "_" + System.DateTime.Now.Second;

        PlayerPrefs.SetString(key, dateToString);
    }

    /// <summary>
    /// Nothing happens outside the scene at build index 0. There, all four reward buttons are
    /// hidden and only the given one is shown; null leaves all hidden.
    /// </summary>
    public void ActiveOfferButton(GameObject button)
    {
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            watchAdButton.SetActive(false);
            freeOfferButton.SetActive(false);
            success.SetActive(false);
            success80.SetActive(false);

            if (button != null)
            {
                button.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Unlike ActiveOfferButton this runs in any scene. Null hides both character buttons.
    /// </summary>
    public void ActiveUnlockCharacterButton(GameObject button)
    {
        characterOfferButton.SetActive(false);
        characterUnlockCelebrationButton.SetActive(false);

        if (button != null)
        {
            button.SetActive(true);
        }
    }
}
