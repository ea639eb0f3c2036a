/*
 * Shows an update notice once per install. Awake hides it, and Start shows it only while a
 * PlayerPrefs flag is unset. Closing zooms the panel to zero over 0.25 s, then deactivates the
 * whole notice when that time has passed.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NewUpdateInfo : MonoBehaviour
{
    public static NewUpdateInfo Instance;
    public static bool isOpen;

    public GameObject UpdateInfo;
    public GameObject UpdatePanel;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        UpdateInfo.SetActive(false);
    }

    void Start()
    {
        if (isNewUpdate())
        {
            ShowUpdateInfo();
        }
    }

    public void ShowUpdateInfo()
    {
        isOpen = true;
        UpdateInfo.SetActive(true);
    }

    public void CloseUpdateInfo()
    {
        StartCoroutine(Actions._ZoomTo(UpdatePanel, PV.V_0_0_0, 0.25f));
        StartCoroutine(_CloseAll(0.25f));
        isOpen = false;
    }

    /// <summary>
    /// Waits duration seconds of scaled time so the root is hidden only after the zoom has
    /// finished.
    /// </summary>
    IEnumerator _CloseAll(float duration)
    {
        for (float t = 0; t < 1; )
        {
            t = t + Time.deltaTime / duration;
            yield return null;
        }

        UpdateInfo.SetActive(false);
    }

    public bool isNewUpdate()
    {
        // A missing key reads as 0, so this returns true once and then stores 1, which makes every
        // later call false.
        if (PlayerPrefs.GetInt(CONSTANT.BUNDLE_VERSION) == 0)
        {
            PlayerPrefs.SetInt(CONSTANT.BUNDLE_VERSION, 1);
            return true;
        }
        return false;
    }
}
