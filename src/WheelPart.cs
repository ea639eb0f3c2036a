using UnityEngine;

/// <summary>
/// A segment of the fortune wheel, centred on its own z angle. The one under the hook at the top
/// is the wheel's lastCollidedPart, and once the wheel has settled it ends the spin with its prize.
/// </summary>
public class WheelPart : MonoBehaviour
{
    public SpriteRenderer sprite;
    public Color color;
    public float value;
    float halfWidth;

    void Start()
    {
        halfWidth = 180f / transform.parent.GetComponentsInChildren<WheelPart>().Length;
    }

    void Update()
    {
        FortuneWheel wheel = FortuneWheel.Instance;
        float angle = Mathf.DeltaAngle(0, transform.parent.localEulerAngles.z + transform.localEulerAngles.z);
        if (angle < -halfWidth || angle >= halfWidth)
        {
            return;
        }

        if (wheel.lastCollidedPart != gameObject)
        {
            // The first part found at scene start neither kicks the hook nor clicks.
            if (wheel.lastCollidedPart != null)
            {
                wheel.hook.transform.localRotation = Quaternion.Euler(0, 0, 20f);
                SoundManager.Instance.PlaySound(SoundManager.Instance.wheelRotationHook);
            }
            wheel.lastCollidedPart = gameObject;
        }

        if (wheel.isToCheckWheel && wheel.isStartedRotating)
        {
            wheel.isStartedRotating = false;
            wheel.rb.angularVelocity = 0;
            wheel.ChangePartColor(this);
        }
    }
}
