using System.Collections;
using UnityEngine;

public enum LOCATIONS
{
    FAR_LEFT,
    LEFT,
    MIDDLE,
    RIGHT,
    FAR_RIGHT
}

public class Cup : MonoBehaviour
{
    public LOCATIONS location;
    public MeshFilter cupMeshFilter;
    public float arcDepth = 0.3f;

    /// <summary>
    /// Moves to target (local) in 80% of the swap interval, so a move ends before the next swap
    /// reads the locations. Direction 1 arcs in front (towards the camera, -z), -1 behind.
    /// </summary>
    public void DoMove(Vector3 target, LOCATIONS newLocation, int direction)
    {
        StartCoroutine(_Moving(target, newLocation, direction));
    }

    IEnumerator _Moving(Vector3 target, LOCATIONS newLocation, int direction)
    {
        Vector3 start = transform.localPosition;
        float duration = Difficulty.SHUFFLE_SPEED * 0.8f;

        for (float t = 0; t < 1f; t += Time.deltaTime / duration)
        {
            transform.localPosition = Vector3.Lerp(start, target, t) + Vector3.back * (direction * arcDepth * Mathf.Sin(t * Mathf.PI));
            yield return null;
        }

        transform.localPosition = target;
        location = newLocation;
    }
}
