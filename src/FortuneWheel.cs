/*
 * Runs a paid spin of a physics-driven prize wheel and shows the prize it lands on. RotateWheel
 * takes 100 "vc" and gives the Rigidbody2D a random impulse torque, and Update then raises
 * isToCheckWheel once the wheel has spun for a second and nearly stopped. ChangePartColor flashes
 * the chosen part, and OpenResultPanel then credits its value and zooms the result panel in.
 * CloseResult zooms the panel out and re-enables the spin button, while the static Instance and
 * isResultOpen are open to other scripts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using com.ralvetro.services.Analytics;
using Random = UnityEngine.Random;

public class FortuneWheel : MonoBehaviour {
    public static FortuneWheel Instance;
    public static bool isResultOpen;
    public GameObject hook;
    public GameObject insufficientMessage;
    public GameObject UIResult;
    [HideInInspector]
    public GameObject lastCollidedPart;
    public Rigidbody2D rb;
    public Button spinButton;
    public Image UIResultPanel;
    public Text UIResultValue;
    public Text UIBalance;
    public ParticleSystem ps;
    public Animator notEnoughCurrencyEffect;
    public Color selectedColor;
    public bool isToCheckWheel;
    public bool isStartedRotating;
    float timeToCheckWheel;
    int currentBalance;
    int updatedBalance;
    Vector3 messagePos;

    void Awake() {
        // Only the first instance is kept; later ones leave Instance unchanged.
        if (Instance == null)
            Instance = this;
    }

    void Start() {
        // The resting position is saved so _ShowInsufficientMessage can return the message there
        // after sliding it.
        messagePos = insufficientMessage.transform.localPosition;
    }

    void Update() {
        if (isStartedRotating) {
            timeToCheckWheel += Time.deltaTime;
            // The one-second wait skips the start of the spin, and the threshold is in degrees per
            // second, the unit of Rigidbody2D.angularVelocity.
            if (timeToCheckWheel >= 1f && Mathf.Abs(rb.angularVelocity) <= 2f)
                isToCheckWheel = true;
        }

        // With t = deltaTime / 0.1, the hook eases back to zero rotation; at 60 fps t is about
        // 0.17, so about 4% of a deflection is left after 0.3 s.
        hook.transform.localRotation = Quaternion.Slerp(hook.transform.localRotation, Quaternion.Euler(0, 0, 0), Time.deltaTime / 0.1f);
        UpdateBalance();
    }

    public void RotateWheel() {
        // The else branch also runs while a spin is in progress, so a tap then plays the
        // not-enough-currency feedback.
        if (!isStartedRotating && IStore.GetBalance("vc") >= 100) {
            AnalyticsService.Report("Fortune_Wheel_Played");
            IStore.Take("vc", 100);
            timeToCheckWheel = 0f;
            isStartedRotating = true;
            isToCheckWheel = false;
            // The integer Range excludes its maximum, so the impulse is 45 to 54, and the minus
            // sign sets the spin direction.
            rb.AddTorque(-Random.Range(45, 55), ForceMode2D.Impulse);
            spinButton.interactable = false;
        }
        else 
            NotEnoughCurrency();
    }

    void NotEnoughCurrency() {
        SoundManager.Instance.PlaySound(SoundManager.Instance.notEnoughRuby);
        notEnoughCurrencyEffect.SetTrigger(CONSTANT.IS_TRIGGER);
        StartCoroutine(_ShowInsufficientMessage());
    }

    IEnumerator _ShowInsufficientMessage() {
        // The message nudges 25 units right and back, holds for 1.5 s, then moves to messagePos;
        // the last two moves share that target.
        StartCoroutine(Actions._Move(insufficientMessage, new Vector2(25f, insufficientMessage.transform.localPosition.y), 0.2f));
        yield return PV.W_P2;
        StartCoroutine(Actions._Move(insufficientMessage, new Vector2(0, insufficientMessage.transform.localPosition.y), 0.2f));
        yield return new WaitForSeconds(1.5f);
        StartCoroutine(Actions._Move(insufficientMessage, messagePos, 0.2f));
        yield return PV.W_P2;
        StartCoroutine(Actions._Move(insufficientMessage, messagePos, 0.2f));
    }

    void UpdateBalance() {
        UIBalance.text = IStore.GetBalance("vc").ToString();
    }

    public void ChangePartColor(WheelPart part) {
        StartCoroutine(_ChangeColors(part));
    }

    IEnumerator _ChangeColors(WheelPart part) {
        SoundManager.Instance.PlaySound(SoundManager.Instance.wheelStopRotation);
        var sprite = part.sprite.sprite;
        StartCoroutine(Actions._ChangeColor(part.sprite.gameObject, selectedColor, 0.2f));
        yield return PV.W_P2;
        StartCoroutine(Actions._ChangeColor(part.sprite.gameObject, part.color, 0.2f));
        yield return PV.W_P2;
        StartCoroutine(Actions._ChangeColor(part.sprite.gameObject, selectedColor, 0.2f));
        yield return PV.W_P2;
        StartCoroutine(Actions._ChangeColor(part.sprite.gameObject, part.color, 0.2f));
        yield return PV.W_P2;
        StartCoroutine(Actions._ChangeColor(part.sprite.gameObject, selectedColor, 0.2f));
        yield return PV.W_P2;
        StartCoroutine(Actions._ChangeColor(part.sprite.gameObject, part.color, 0.2f));
        yield return PV.W_P2;
        // The cast to int drops any fractional part of the value.
        OpenResultPanel((int)part.value);
    }

    void OpenResultPanel(int value) {
        isResultOpen = true;
        IStore.Give("vc", value);
        // Calling Stop before Play restarts the burst from the beginning even if it is still
        // playing.
        ps.Stop();
        ps.Play();
        SoundManager.Instance.PlaySound(SoundManager.Instance.wheelRotationFinish);
        TransformService.Zoom(UIResult.transform, PV.V_1_1_1, 0.2f);
        UIResultValue.text = value.ToString();
        AnalyticsService.ReportFortuneWheelWon(value);
    }

    public void CloseResult() {
        // The callback ignores its argument; the button comes back only after the zoom-out
        // finishes.
        CloseResultPanel((isClosed) => {
            spinButton.interactable = true;
        });
    }

    void CloseResultPanel(Action<bool> isClosed) {
        TransformService.Fade(ps, 0f, 0.1f, (isDone) => {
            ps.Stop();
        });
        TransformService.Zoom(UIResult.transform, PV.V_0_0_0, 0.1f, (isDone) => {
            isClosed(true);
        });
        // The flag clears at once, before the 0.1 s fade and zoom have finished.
        isResultOpen = false;
    }
}
