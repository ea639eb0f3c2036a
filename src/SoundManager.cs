/*
 * Holds the game's audio sources and the persisted sound on/off setting, stored under the isSound
 * key with 0 meaning on, so a missing key means on. Toggling updates the static flag, the stored
 * value and the speaker icons on ContextMenu and Notification. Background music is rechecked on
 * every scene load. It plays, at 0.35 volume, only in build index 0, only while gameplay or the
 * tutorial is active, and only when sound is on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;

    [Header("Game")]
    public AudioSource bgSound;
    public AudioSource button;
    public AudioSource celebrate;
    public AudioSource star;
    public AudioSource gameOver1;
    public AudioSource gameOver2;
    public AudioSource move;
    public AudioSource point1;
    public AudioSource point2;
    public AudioSource notEnoughRuby;
    public AudioSource tap;

    [Header("FortuneWheel")]
    public AudioSource wheelRotationFinish;
    public AudioSource wheelRotationHook;
    public AudioSource wheelStopRotation;

    [Header("Sprite")]
    public Sprite soundOnSprite;
    public Sprite soundOffSprite;

    /// <summary>
    /// A static copy of the stored setting; PlaySound reads this flag, while CheckBGSound reads
    /// PlayerPrefs directly.
    /// </summary>
    public static bool isSound;
    const string IS_SOUND = "isSound";

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void Start()
    {
        CheckSound();
    }

    public void PlaySound(AudioSource audio)
    {
        // Null sources are skipped, so an unassigned inspector field plays nothing instead of
        // throwing.
        if (isSound && audio != null)
        {
            audio.Play();
        }
    }

    public void CheckSound()
    {
        if(PlayerPrefs.GetInt(IS_SOUND) == 0)
        {
            isSound = true;

            ContextMenu.Instance.UISound.sprite = soundOnSprite;
            Notification.Instance.UISound.sprite = soundOnSprite;
        }
        else
        {
            isSound = false;
            ContextMenu.Instance.UISound.sprite = soundOffSprite;
            Notification.Instance.UISound.sprite = soundOffSprite;
            // Only the off branch touches music; turning it on is left to CheckBGSound.
            bgSound.Stop();
        }
    }

    /// <summary>
    /// This overload updates only the ContextMenu icon and then reports the new state through the
    /// callback; the wrapper below also sets the Notification icon.
    /// </summary>
    public void ToggleSound(System.Action<bool> isSoundOn)
    {
        if(isSound)
        {
            isSound = false;
            PlayerPrefs.SetInt(IS_SOUND, 1);
            ContextMenu.Instance.UISound.sprite = soundOffSprite;
            bgSound.Stop();
            isSoundOn(false);
        }
        else
        {
            isSound = true;
            PlayerPrefs.SetInt(IS_SOUND, 0);
            ContextMenu.Instance.UISound.sprite = soundOnSprite;
            isSoundOn(true);
        }
    }

    public void ToggleSound()
    {
        ToggleSound((bool isSound) => {
            if(isSound)
            {
                // The click sound plays only after the flag is true, so turning sound on is
                // audible; the music check then decides whether music resumes.
                PlaySound(button);
                CheckBGSound();
                ContextMenu.Instance.UISound.sprite = soundOnSprite;
                Notification.Instance.UISound.sprite = soundOnSprite;
            }
            else
            {
                ContextMenu.Instance.UISound.sprite = soundOffSprite;
                Notification.Instance.UISound.sprite = soundOffSprite;
            }
        });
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
        CheckBGSound();
    }

    public void CheckBGSound()
    {
        if(SceneManager.GetActiveScene().buildIndex == 0)
        {
            if(GlobalData.isInGamePlay || GlobalData.isInTutorial)
            {
                if(PlayerPrefs.GetInt(IS_SOUND) == 0)
                {
                    // Each check resets the volume to 0.35, which undoes any lowering done by
                    // LowerBGSound.
                    bgSound.volume = 0.35f;
                    bgSound.Play();
                }
                else
                {
                    bgSound.Stop();
                }
            }
            else
            {
                bgSound.Stop();
            }
        }
        else
        {
            bgSound.Stop();
        }
    }

    public void LowerBGSound()
    {
        StartCoroutine(_LowerBgSound());
    }

    IEnumerator _LowerBgSound()
    {
        // The volume drops in two steps, to 0.15 and then to 0.05 after the PV.W_P5 yield.
        bgSound.volume = 0.15f;
        yield return PV.W_P5;
        bgSound.volume = 0.05f;
    }
}
