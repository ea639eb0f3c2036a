using DG.Tweening;
using UnityEngine;

/// <summary>
/// On the main camera. Position 1 is where the scene puts it (3 cups); 2 and 3 are one and two
/// steps back along -z (4 and 5 cups).
/// </summary>
public class CameraMove : MonoBehaviour
{
    public static CameraMove Instance;
    public float step = 1f;

    Vector3 startPosition;
    Tween tween;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        startPosition = transform.localPosition;
    }

    public void MoveCamera(int position)
    {
        if (tween != null)
        {
            tween.Kill();
        }

        tween = transform.DOLocalMove(startPosition + Vector3.back * (step * (position - 1)), 0.5f);
    }
}
