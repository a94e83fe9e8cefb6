// Stand-in for Unity's colliders: boxes and spheres placed by the transform (capsules and controllers as boxes, other colliders a unit box).
using System;

namespace UnityEngine
{
    public enum CollisionFlags { None = 0, Sides = 1, CollidedSides = 1, Above = 2, CollidedAbove = 2, Below = 4, CollidedBelow = 4 }

    public class Collider : Component
    {
        internal bool enabledField = true;
        public bool enabled { get { return enabledField; } set { enabledField = value; } }
        public bool isTrigger { get; set; }
        public float contactOffset { get; set; } = 0.01f;
        public Bounds bounds { get { return Shape().bounds; } }
        // The body on this object or the nearest parent.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    foreach (Component c in t.gameObject.Live(typeof(Rigidbody))) return (Rigidbody)c;
                return null;
            }
        }

        internal virtual Shape Shape() { Transform t = transform; return UnityEngine.Shape.Box(t.position, t.rotation, t.lossyScale * 0.5f); }
        internal bool Live { get { return this && enabledField && gameObject.activeInHierarchy; } }
        internal static float MaxAbs(Vector3 v) { return Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z))); }

        public Vector3 ClosestPoint(Vector3 position) { return Shape().ClosestPoint(position); }
        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            if (!Live || !Shape().Raycast(ray.origin, ray.direction, maxDistance, out float d, out Vector3 n)) return false;
            hitInfo = new RaycastHit(this, ray.origin + ray.direction * d, n, d);
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Shape Shape()
        {
            Transform t = transform;
            return UnityEngine.Shape.Box(t.TransformPoint(center), t.rotation, Vector3.Scale(size, t.lossyScale) * 0.5f);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Shape Shape() { Transform t = transform; return UnityEngine.Shape.Ball(t.TransformPoint(center), radius * MaxAbs(t.lossyScale)); }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override Shape Shape() { return CapsuleBox(this, center, radius, height, direction); }

        // A capsule stands in as the box around it: 2r across, max(height, 2r) along its axis.
        internal static Shape CapsuleBox(Collider c, Vector3 center, float radius, float height, int direction)
        {
            Transform t = c.transform;
            Vector3 size = Vector3.one * (2f * radius);
            size[Mathf.Clamp(direction, 0, 2)] = Math.Max(height, 2f * radius);
            return UnityEngine.Shape.Box(t.TransformPoint(center), t.rotation, Vector3.Scale(size, t.lossyScale) * 0.5f);
        }
    }

    public class MeshCollider : Collider
    {
        public bool convex { get; set; }
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float slopeLimit { get; set; } = 45f;
        public float stepOffset { get; set; } = 0.3f;
        public float skinWidth { get; set; } = 0.08f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }
        internal override Shape Shape() { return CapsuleCollider.CapsuleBox(this, center, radius, height, 1); }

        // Moves the transform by the motion (no push-back); grounded when a solid collider lies within the skin width below.
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
            Shape below = Shape();
            below.center += Vector3.down * Math.Max(skinWidth, 0.01f);
            isGrounded = false;
            Rigidbody own = attachedRigidbody;
            foreach (Collider c in PhysicsWorld.Colliders())
            {
                if (c == this || c.isTrigger) continue;
                Rigidbody rb = c.attachedRigidbody;
                if (rb != null && rb == own) continue;
                if (c.Shape().Overlaps(below)) { isGrounded = true; break; }
            }
            // Unity also reports Sides and Above. Here the flags are only ever Below or None.
            collisionFlags = isGrounded ? CollisionFlags.Below : CollisionFlags.None;
            return collisionFlags;
        }
        /// <summary>
        /// Unity's SimpleMove ignores the y part of the speed and applies gravity itself. This stub
        /// moves by the full speed, y included, with no gravity.
        /// </summary>
        public bool SimpleMove(Vector3 speed) { Move(speed * Time.deltaTime); return isGrounded; }
    }

    // A wheel is a suspension ray in Unity: it takes no part in overlaps or queries. Its torques drive the body (PhysicsWorld.DriveWheels).
    public class WheelCollider : Collider
    {
        internal float spin;
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float mass { get; set; } = 20f;
        public float suspensionDistance { get; set; } = 0.3f;
        public float forceAppPointDistance { get; set; }
        public float wheelDampingRate { get; set; } = 0.25f;
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }
        public float steerAngle { get; set; }
        public float rpm { get; internal set; }
        /// <summary>
        /// Unity reports a wheel as grounded only while it touches something. Here it is true
        /// whenever the collider is live, ground or not.
        /// </summary>
        public bool isGrounded { get { return Live; } }
        internal override Shape Shape() { Transform t = transform; return UnityEngine.Shape.Ball(t.TransformPoint(center), radius * MaxAbs(t.lossyScale)); }
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            Transform t = transform;
            pos = t.TransformPoint(center);
            quat = t.rotation * Quaternion.Euler(spin, steerAngle, 0f);
        }
    }
}
