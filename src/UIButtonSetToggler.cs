/*
 * Swaps two button sets by sliding the visible one down to the hidden position while the other
 * slides up from there to the origin, each over 0.2 seconds. The isToggling flag ignores toggle
 * requests until the swap ends and the outgoing set is deactivated.
 */
using UnityEngine;
using System.Collections;

// The GameObject set1 is currently active in the hierarchy. The GameObject set2 is currently inactive.
public class UIButtonSetToggler : MonoBehaviour
{
#region Public variables
    public GameObject set1;
    public GameObject set2;
#endregion
    
#region Private variables
    private bool isToggling;
    private Vector3 hiddenPosition = new Vector3(0, -500.0f, 0);
    private Vector3 shownPosition = Vector3.zero;
#endregion

#region Public methods
    public void ToggleButton()
    {
        // Presses made during a running swap are dropped, not queued.
        if(!isToggling)
        {
            StartCoroutine(_TogglingButtons());
        }
    }
#endregion

#region Private methods
    IEnumerator _Move(GameObject g, Vector3 position, float duration)
    {
        Vector3 start = g.transform.localPosition;
        float t = 0;

        while(t < 1)
        {
            // t advances by the fraction of the duration that passed this frame. The last step can
            // overshoot 1, but Lerp clamps t, so the object ends exactly on the target.
            t += Time.deltaTime / duration;
            g.transform.localPosition = Vector3.Lerp(start, position, t);
            yield return null;
        }
    }

    IEnumerator _TogglingButtons()
    {
        isToggling = true;

        if(set1.activeSelf)
        {           
            set2.transform.localPosition = hiddenPosition;
            set2.SetActive(true);
            // The outgoing move is not awaited. It has the same duration as the incoming move, so
            // both finish together before set1 is deactivated.
            StartCoroutine(_Move(set1, hiddenPosition, 0.2f));
            yield return StartCoroutine(_Move(set2, shownPosition, 0.2f));
            set1.SetActive(false);
        }
        else
        {
            set1.transform.localPosition = hiddenPosition;
            set1.SetActive(true);
            StartCoroutine(_Move(set2, hiddenPosition, 0.2f));
            yield return StartCoroutine(_Move(set1, shownPosition, 0.2f));
            set2.SetActive(false);
        }

        isToggling = false;
    }
#endregion
}
