/*
 * Spins the assigned transform about y at 30° a second, independent of frame rate. The first
 * instance to wake becomes Instance.
 */
using UnityEngine;

public class CharacterRotation : MonoBehaviour
{
    public static CharacterRotation Instance;
    public Transform characterTransform;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void Update()
    {
        if (characterTransform != null)
        {
            characterTransform.Rotate(0, 30f * Time.deltaTime, 0);
        }
    }
}
