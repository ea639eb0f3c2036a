/*
 * Coroutine tweens for sprite colour, sprite and Image alpha, and local position. Each call runs
 * its coroutine on the MonoBehaviour passed in, so the tween stops when that behaviour's
 * coroutines stop. Enumerator feeds a progress value from 0 upward to a setter lambda, then forces
 * progress 1 and runs the optional callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Extensions
{
    public static void FadeColor(this SpriteRenderer spriteRenderer, MonoBehaviour mono, float duration,
        Color startColor, Color endColor)
    {
        mono.StartCoroutine(Enumerator(duration, (value) =>
        {
            spriteRenderer.color = Color.Lerp(startColor, endColor, value);
        }));
    }

    public static void Move(this Transform t, MonoBehaviour mono, float duration, Vector3 start, Vector3 end,
        System.Action callback = null)
    {
        mono.StartCoroutine(MoveEnumerator(t, duration, start, end, callback));
    }

    public static void FadeAlpha(this SpriteRenderer spriteRenderer, MonoBehaviour mono, float duration,
        float start, float end, System.Action callback)
    {
        mono.StartCoroutine(Enumerator(duration, (value) =>
        {
            // The rgb values are re-read every frame, so colour changes made elsewhere during the
            // fade survive and only alpha is driven.
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g,
                    spriteRenderer.color.b, Mathf.Lerp(start, end, value));
        }, callback));
    }

    public static void FadeAlpha(this Image image, MonoBehaviour mono, float duration,
        float start, float end, System.Action callback)
    {
        mono.StartCoroutine(Enumerator(duration, (value) =>
        {
            
            image.color = new Color(image.color.r, image.color.g,
                image.color.b, Mathf.Lerp(start, end, value));
        }, callback));
    }

    private static IEnumerator MoveEnumerator(Transform t, float duration, Vector3 start, Vector3 end, System.Action callback = null)
    {
        float a = 0;
        while (a <= 1f)
        {
            t.localPosition = Vector3.Lerp(start, end, a);
            // Progress is applied before it is increased, so the first frame shows start exactly.
            // With 0.5 s at 30 fps, a rises by about 0.067 per frame.
            a += Time.deltaTime / duration;
            yield return null;
        }
        // The loop can exit on a value just under 1 without applying it, so this snaps to end. A
        // zero duration makes the increment infinite, so start is shown for one frame and then
        // end.
        t.localPosition = end;
        if (callback != null)
            callback.Invoke();
    }

    private static IEnumerator Enumerator(float duration, System.Action<float> run, System.Action callback = null)
    {
        float a = 0;
        while (a <= 1f)
        {
            run(a);
            a += Time.deltaTime / duration;
            yield return null;
        }
        // Guarantees the setter receives exactly 1 however the frame steps fell.
        run(1f);
        if (callback != null)
            callback.Invoke();
    }
}
