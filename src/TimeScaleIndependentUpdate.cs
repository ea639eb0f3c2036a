using UnityEngine;

/// <summary>
/// Base for behaviours that keep running while Time.timeScale is 0 (Notification, whose pop-ups
/// open during a pause); subclasses say whether a pause should stop them.
/// </summary>
public class TimeScaleIndependentUpdate : MonoBehaviour
{
    public bool pauseWhenGameIsPaused = true;

    protected virtual void Awake()
    {
    }

    protected virtual void Update()
    {
    }
}
