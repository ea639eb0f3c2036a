using UnityEngine;

/// <summary>
/// The ball is a child of the cup that holds it, so it follows that cup through the shuffle.
/// Only ballView is shown or hidden; the Ball object stays active.
/// </summary>
public class Ball : MonoBehaviour
{
    public static Ball Instance;
    public GameObject ballView;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void SetCup(Cup cup)
    {
        transform.SetParent(cup.transform, false);
        transform.localPosition = Vector3.zero;
    }

    public void ShowBall()
    {
        ballView.SetActive(true);
    }

    public void HideBall()
    {
        ballView.SetActive(false);
    }
}
