/*
 * Shows or hides its own object and reports it by activeSelf, not by the hierarchy's state.
 */
using UnityEngine;

public class BonusScorePoolObject : MonoBehaviour
{
    public void SetActive(bool value)
    {
        gameObject.SetActive(value);
    }

    public bool IsActive()
    {
        return gameObject.activeSelf;
    }
}
