/*
 * Coroutine helpers that tween a GameObject's position, scale, rotation or colour, a Rigidbody's
 * position, or the alpha of sprites, particles, text and UI graphics, plus a looping spin and a
 * noise-driven shake. Each is meant to be run through StartCoroutine and yields once per frame.
 * Progress is a 0..1 value advanced by frame time over duration. Most take an optional callback
 * that runs once the tween finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Actions : MonoBehaviour
{
    /// <summary>
    /// Progress grows by fixedDeltaTime on every rendered frame, whatever the real frame time, so
    /// the tween takes duration/fixedDeltaTime frames: with duration 1 and fixedDeltaTime 0.02 that
    /// is 50 frames.
    /// </summary>
    public static IEnumerator _MoveWithFixedTime(GameObject gameObject, Vector3 position, float duration, Action callBack = null)
    {
        Vector3 startPos = gameObject.transform.localPosition;
        float i = 0;

        while (i < 1)
        {
            // Progress is raised before the Lerp, so on the last frame i is 1 or more, and Lerp
            // clamps it to land exactly on position. With duration 0 the step is infinite and the
            // move finishes in one frame.
            i += Time.fixedDeltaTime / duration;
            gameObject.transform.localPosition = Vector3.Lerp(startPos, position, i);
            yield return null;
        }

        if (callBack != null)
        {
            callBack();
        }
    }

    /// <summary>
    /// Moves in local space over real time: with duration 0.5 and deltaTime 0.02, i reaches 1 after
    /// 25 frames.
    /// </summary>
    public static IEnumerator _Move(GameObject gameObject, Vector3 position, float duration, Action callBack = null)
    {
        Vector3 startPos = gameObject.transform.localPosition;
        float i = 0;

        while (i < 1)
        {
            i += Time.deltaTime / duration;
            gameObject.transform.localPosition = Vector3.Lerp(startPos, position, i);
            yield return null;
        }

        if (callBack != null)
        {
            callBack();
        }
    }


    public static IEnumerator _MoveRigidBody(Rigidbody rb, Vector3 position, float duration, Action callBack = null)
    {
        // Starts from the world position, the space MovePosition and position are in.
        Vector3 startPos = rb.transform.position;
        float i = 0;

        while (i < 1)
        {
            i += Time.deltaTime / duration;
            rb.MovePosition(Vector3.Lerp(startPos, position, i));
            yield return null;
        }

        if (callBack != null)
        {
            callBack();
        }
    }

    /// <summary>
    /// The colour is read once, so only the start colour's RGB is kept; any RGB change made to the
    /// sprite during the fade is overwritten. Alpha runs from its start value to aValue.
    /// </summary>
    public static IEnumerator _FadeTo(GameObject obj, float aValue, float aTime, Action callBack = null)
    {
        Color c = obj.GetComponent<SpriteRenderer>().color;
        float alpha = obj.GetComponent<SpriteRenderer>().color.a;
        float t = 0.0f;
        while (t < 1.0f)
        {
            t += Time.deltaTime / aTime;
            Color newColor = new Color(c.r, c.g, c.b, Mathf.Lerp(alpha, aValue, t));
            obj.GetComponent<SpriteRenderer>().color = newColor;
            yield return null;
        }

        if (callBack != null)
        {
            callBack();
        }
    }

    public static IEnumerator _FadeTo(ParticleSystem obj, float aValue, float aTime, Action callBack = null)
    {
        float alpha = obj.startColor.a;
        // The for loop checks t before drawing, so the last frame drawn has t below 1; the target
        // alpha is set once the loop ends.
        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime)
        {
            // RGB is forced to white on every frame, so only alpha comes from the particle
            // system's start colour.
            obj.startColor = new Color(1, 1, 1, Mathf.Lerp(alpha, aValue, t));
            yield return null;
        }
        obj.startColor = new Color(1, 1, 1, aValue);

        if (callBack != null)
        {
            callBack();
        }
    }

    /// <summary>
    /// Colour is read again each frame, so RGB changes made elsewhere during the fade are kept and
    /// only alpha is driven.
    /// </summary>
    public static IEnumerator _FadeTo(Text text, float aValue, float duration, Action callBack = null)
    {
        float alpha = text.color.a;

        for (float t = 0; t < 1; t += Time.deltaTime / duration)
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, Mathf.Lerp(alpha, aValue, t));
            yield return null;
        }
        text.color = new Color(text.color.r, text.color.g, text.color.b, aValue);
        if (callBack != null)
        {
            callBack();
        }
    }

    public static IEnumerator _FadeTo(TextMesh text, float aValue, float duration, Action callBack = null)
    {
        float alpha = text.color.a;

        for (float t = 0; t < 1; t += Time.deltaTime / duration)
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, Mathf.Lerp(alpha, aValue, t));
            yield return null;
        }
        text.color = new Color(text.color.r, text.color.g, text.color.b, aValue);
        if (callBack != null)
        {
            callBack();
        }
    }

    /// <summary>
    /// This overload has no callback. It lerps the whole colour from a snapshot, and only alpha
    /// differs between from and to.
    /// </summary>
    public static IEnumerator _FadeTo(Image image, float aValue, float duration)
    {
        Color from = image.color;
        Color to = from;
        to.a = aValue;

        float t = 0.0f;
        while (t < 1.0f)
        {
            t += Time.deltaTime / duration;
            image.color = Color.Lerp(from, to, t);
            yield return null;
        }
    }

    /// <summary>
    /// The loop tests t before drawing, so the last drawn alpha is short of aValue; the line after
    /// the loop sets it exactly before the callback runs.
    /// </summary>
    public static IEnumerator _FadeTo(Graphic image, float aValue, float duration, Action callBack = null)
    {
        float alpha = image.color.a;

        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / duration)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, Mathf.Lerp(alpha, aValue, t));
            yield return null;
        }
        image.color = new Color(image.color.r, image.color.g, image.color.b, aValue);

        if (callBack != null)
        {
            callBack();
        }
        yield break;
    }

    public static IEnumerator _ZoomTo(GameObject gameObject, Vector3 scale, float duration, Action callBack = null)
    {
        Vector3 startScale = gameObject.transform.localScale;
        float t = 0.0f;
        while (t < 1)
        {
            t += Time.deltaTime / duration;
            gameObject.transform.localScale = Vector3.Lerp(startScale, scale, t);
            yield return null;
        }
        if (callBack != null)
        {
            callBack();
        }
        yield break;
    }

    public static IEnumerator _ChangeColor(Image g, Color targetColor, float duration, Action callBack = null)
    {
        float t = 0f;

        while (t < 1.0f)
        {
            t += Time.deltaTime / duration;
            // The Lerp starts from the current colour, not a fixed start, so each frame closes a
            // growing share of what is left. On the final frame t is at least 1, so the colour
            // ends at targetColor.
            g.color = Color.Lerp(g.color, targetColor, t);
            yield return null;
        }

        if (callBack != null)
        {
            callBack();
        }

    }

    public static IEnumerator _ChangeColor(GameObject obj, Color targetColor, float aTime, Action callBack = null)
    {
        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime)
        {

            // As above, this lerps from the current sprite colour. Here t is checked before
            // drawing, so after the last drawn frame the loop ends without a final assignment.
            obj.GetComponent<SpriteRenderer>().color = Color.Lerp(obj.GetComponent<SpriteRenderer>().color, targetColor, t);

            yield return null;
        }

        if (callBack != null)
        {
            callBack();
        }

    }

    /// <summary>
    /// Call this every frame. Each call turns a Time.deltaTime * 8 share of the way toward the
    /// target rotation, so the approach slows as the gap closes.
    /// </summary>
    public static void RotateAgainstTarget(GameObject obj, GameObject target)
    {
        // Aims from the object toward the target, with PV.FORWARD as the up vector.
        Quaternion wantedRotation = Quaternion.LookRotation(target.transform.position - obj.transform.position, PV.FORWARD);
        // Only the z and w components of the quaternion are kept, which leaves a turn about the z
        // axis.
        wantedRotation.x = 0;
        wantedRotation.y = 0;
        obj.transform.rotation = Quaternion.Slerp(obj.transform.rotation, wantedRotation, Time.deltaTime * 8);

    }

    public static IEnumerator _RotateTo(GameObject obj, Vector3 target, float duration, Action callBack = null)
    {
        Quaternion from = obj.transform.rotation;
        Quaternion to = Quaternion.Euler(target);
        float t = 0.0f;

        while (t < 1.0f)
        {
            t += Time.deltaTime / duration;
            obj.transform.rotation = Quaternion.Slerp(from, to, t);
            yield return null;
        }

        if (callBack != null)
        {
            callBack();
        }
        yield break;
    }
    public static IEnumerator _RotateTo(GameObject obj, Quaternion target, float duration, Action callBack = null)
    {
        Quaternion from = obj.transform.rotation;
        Quaternion to = target;
        float t = 0.0f;

        while (t < 1.0f)
        {
            t += Time.deltaTime / duration;
            obj.transform.rotation = Quaternion.Slerp(from, to, t);
            yield return null;
        }

        if (callBack != null)
        {
            callBack();
        }
        yield break;
    }


    /// <summary>
    /// Slerp takes the shortest arc. With start eulerAngles (0,90,0) plus target (0,270,0), the end
    /// is (0,360,0), the same as the start, so the object does not move. A 270-degree add turns 90
    /// degrees the other way.
    /// </summary>
    public static IEnumerator _RotateBy(GameObject obj, Vector3 target, float duration, Action callBack = null)
    {
        Quaternion from = obj.transform.rotation;
        // target holds Euler angles in degrees, added to the start rotation's.
        Quaternion to = Quaternion.Euler(from.eulerAngles + target);
        float t = 0.0f;

        while (t < 1.0f)
        {
            t += Time.deltaTime / duration;
            obj.transform.rotation = Quaternion.Slerp(from, to, t);
            yield return null;
        }

        if (callBack != null)
        {
            callBack();
        }
        yield break;
    }

    /// <summary>
    /// Never ends by itself; it runs until the caller stops the coroutine. Each frame it turns
    /// speed * deltaTime degrees about rotateDirection.
    /// </summary>
    public static IEnumerator _RotateAlways(GameObject g, Vector3 rotateDirection, float speed)
    {
        while (true)
        {
            g.transform.Rotate(rotateDirection, speed * Time.deltaTime);
            yield return true;
        }

    }


    public static IEnumerator _DoShake(GameObject g, float duration, float magnitude, float shakingSpeed, Action callBack = null)
    {
        float i = 0.0f;
        Vector3 prevPos = g.transform.localPosition;
        // A random seed gives each shake its own path through the noise field.
        float seed = UnityEngine.Random.Range(-1000f, 1000f);

        while (i < duration)
        {
            i += Time.deltaTime;

            float percentComplete = i / duration;
            // The damper stays 1 for the first half of the shake, then falls linearly to 0. At 75
            // percent complete, 2*0.75-1 = 0.5, so the damper is 0.5.
            float damper = 1.0f - Mathf.Clamp(2.0f * percentComplete - 1.0f, 0.0f, 1.0f);

            float alpha = seed + shakingSpeed * percentComplete;
            // x and y sample the noise along different axes so they move independently.
            // Multiplying by 2 and subtracting 1 maps a 0..1 value to -1..1.
            float x = Util.Noise.GetNoise(alpha, 0, 0) * 2.0f - 1.0f;
            float y = Util.Noise.GetNoise(0, alpha, 0) * 2.0f - 1.0f;
            x *= magnitude * damper;
            y *= magnitude * damper;

            // x and y are offsets around the start position.
            g.transform.localPosition = new Vector3(prevPos.x + x, prevPos.y + y, prevPos.z);

            yield return null;
        }

        // The start position is restored, and one more frame passes before the callback runs.
        g.transform.localPosition = prevPos;
        yield return null;

        if (callBack != null)
        {
            callBack();
        }
    }
}
