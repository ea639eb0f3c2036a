/*
 * Turns a sprite with a BoxCollider into a clickable button. On mouse press it casts a ray from
 * the mouse's world point along the object's forward axis, and a hit on its own collider shrinks
 * it to 90% in x and y. Releasing over the same collider invokes onClick and eases it back to its
 * start scale. Presses are ignored while a notification, update panel or interstitial is showing,
 * and the inverted mask excludes the layers set in layerMask.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ButtonSprite : MonoBehaviour
{
    public BoxCollider boxCollider;
    public LayerMask layerMask;
    public UnityEvent onClick;
    
    Camera cam;
    bool isHovered;
    bool isRelease;
    Vector3 localScale;
    /// <summary>
    /// Records whether the last press was accepted, so a press swallowed by an open popup cannot
    /// fire a click on release.
    /// </summary>
    bool rayCasted;
    /// <summary>
    /// Shared by the press and release rays, and read again by the hover check below.
    /// </summary>
    RaycastHit hit;
    
    void Start()
    {
        cam = Camera.main;
        // The scale at start is the rest size that both the shrink and the restore are computed
        // from.
        localScale = transform.localScale;
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (Notification.isOpened || NewUpdateInfo.isOpen || CrossPromotion.IsShowingInterstitialAd())
            {
                rayCasted = false;
                return;
            }
            
            rayCasted = true;
            Physics.Raycast(cam.ScreenToWorldPoint(Input.mousePosition), transform.forward, out hit, 100f, ~layerMask);
            
            if (hit.collider != null && hit.collider == boxCollider)
            {
                isHovered = true;
                isRelease = false;
            }
        }
        else if(Input.GetMouseButtonUp(0))
        {
            if (!rayCasted)
                return;
            
            Physics.Raycast(cam.ScreenToWorldPoint(Input.mousePosition), transform.forward, out hit, 100f, ~layerMask);

            if (hit.collider != null && hit.collider == boxCollider)
            {
                isHovered = false;
                isRelease = true;
                onClick.Invoke();
            }
        }

        if (isHovered)
        {
            // When the release ray misses the button, hit no longer names boxCollider, so the
            // hover ends and the scale is restored without invoking onClick.
            if (hit.collider != boxCollider)
            {
                isHovered = false;
                isRelease = true;
            }
            
            // For example, a 2×2×1 rest scale targets 1.8×1.8×1 over 0.1 s, and z is left
            // unchanged.
            StartCoroutine(ZoomTo(gameObject, new Vector3(localScale.x * 0.9f, localScale.y * 0.9f, localScale.z), 0.1f));
        }
        else
        {
            if (isRelease && gameObject.activeSelf)
            {
                StartCoroutine(ZoomTo(gameObject, localScale, 0.1f));
            }
        }
    }
    
    IEnumerator ZoomTo(GameObject gameObject, Vector3 scale, float duration)
    {
        var startScale = gameObject.transform.localScale;
        var time = 0f;

        while (time < 1f)
        {
            // With a duration of 0.1 at 60 fps, time grows by about 0.167 per frame, so the zoom
            // takes about six frames. Vector3.Lerp clamps values above 1, so the last step lands
            // on scale.
            time += Time.deltaTime / duration;
            gameObject.transform.localScale = Vector3.Lerp(startScale, scale, time);
            yield return null;
        }
    }
}
