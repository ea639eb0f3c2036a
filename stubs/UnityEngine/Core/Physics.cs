// Stand-in for the Unity engine's Camera, raycasts against box colliders, and rigid bodies.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;

        // The first running, enabled camera tagged MainCamera, else the first running, enabled camera.
        public static Camera main
        {
            // Unlike Unity, where Camera.main gives null when no enabled camera carries the
            // MainCamera tag, this stub falls back to an untagged camera.
            get
            {
                Camera first = null;
                foreach (Component c in World.components)
                {
                    if (!(c is Camera cam) || cam.destroyed || !cam.on || !cam.go.running) continue;
                    if (cam.CompareTag("MainCamera")) return cam;
                    first = first ?? cam;
                }
                return first;
            }
        }

        // The screen spans 2 * orthographicSize world units vertically around the camera.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Camera rotation and projection mode are ignored here, so every camera maps like an
            // unrotated orthographic one; Unity uses the camera's full projection and view.
            Vector3 c = transform.position;
            float k = 2 * orthographicSize / Screen.height;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * k, c.y + (p.y - Screen.height / 2f) * k, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float k = Screen.height / (2 * orthographicSize);
            return new Vector3((p.x - c.x) * k + Screen.width / 2f, (p.y - c.y) * k + Screen.height / 2f, p.z - c.z);
        }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        // Boxes are world-aligned (rotation ignored); a ray starting inside a box does not hit it.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            foreach (Component c in World.components)
            {
                if (!(c is BoxCollider box) || box.destroyed || !box.enabled || !box.go.running || (layerMask & (1 << box.go.layer)) == 0) continue;
                Vector3 scale = box.transform.lossyScale;
                Vector3 mid = box.transform.position + Vector3.Scale(box.center, scale);
                Vector3 half = Vector3.Scale(box.size, scale) / 2;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    float lo = mid[i] - Math.Abs(half[i]), hi = mid[i] + Math.Abs(half[i]);
                    if (Math.Abs(d[i]) < 1e-9f)
                    {
                        if (origin[i] < lo || origin[i] > hi) far = float.NegativeInfinity;
                        continue;
                    }
                    float t1 = (lo - origin[i]) / d[i], t2 = (hi - origin[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near > far || near < 0 || near > maxDistance || (hitInfo.collider != null && near >= hitInfo.distance)) continue;
                hitInfo = new RaycastHit { collider = box, distance = near };
            }
            return hitInfo.collider != null;
        }
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// The transform moves at once here, whereas Unity applies MovePosition during the next
        /// physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public enum ForceMode2D { Impulse }

    public class Rigidbody2D : Component
    {
        public float angularVelocity { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public Vector2 velocity { get; set; }

        // Inertia 1: an impulse adds torque (radians) to the angular velocity (degrees per second).
        public void AddTorque(float torque, ForceMode2D mode) =>
            angularVelocity += torque * Mathf.Rad2Deg;

        internal void Step(float dt)
        {
            transform.position += (Vector3)velocity * dt;
            transform.rotation = Quaternion.Euler(0, 0, angularVelocity * dt) * transform.rotation;
            angularVelocity *= 1 / (1 + dt * angularDrag);
            if (Math.Abs(angularVelocity) < 0.01f) angularVelocity = 0;
        }
    }
}
