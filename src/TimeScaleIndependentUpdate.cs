using UnityEngine;

/// <summary>
/// Base for behaviours that keep running while Time.timeScale is 0: deltaTime is measured on the
/// real clock, and is 0 while paused only when pauseWhenGameIsPaused is set.
/// </summary>
public class TimeScaleIndependentUpdate : MonoBehaviour
{
    public bool pauseWhenGameIsPaused = true;
    protected float deltaTime;
    float previousTime;

    protected virtual void Awake()
    {
        previousTime = Time.realtimeSinceStartup;
    }

    protected virtual void Update()
    {
        float now = Time.realtimeSinceStartup;
        deltaTime = (pauseWhenGameIsPaused && Time.timeScale == 0) ? 0 : now - previousTime;
        previousTime = now;
    }
}
