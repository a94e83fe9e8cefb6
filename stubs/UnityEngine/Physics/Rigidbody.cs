// Stand-in for Unity's Rigidbody: forces become velocity changes, and each physics step moves the transform by velocity and angular velocity (gravity is not applied: no ground is modelled).
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        Vector3 velocityField, angularVelocityField, pushed, twisted;
        Vector3? movePosition;
        Quaternion? moveRotation;
        bool sleeping;

        public Vector3 velocity { get { return velocityField; } set { velocityField = value; sleeping = false; } }
        public Vector3 angularVelocity { get { return angularVelocityField; } set { angularVelocityField = value; sleeping = false; } }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float maxAngularVelocity { get; set; } = 7f;
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public bool detectCollisions { get; set; } = true;
        public bool freezeRotation { get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; } set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; } }
        public RigidbodyConstraints constraints { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        /// <summary>
        /// This stays at the local origin unless set, while Unity computes it from the attached
        /// colliders.
        /// </summary>
        public Vector3 centerOfMass { get; set; }
        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void MovePosition(Vector3 position) { movePosition = position; }
        public void MoveRotation(Quaternion rot) { moveRotation = rot; }
        /// <summary>
        /// Bodies sleep only through this call here, whereas Unity also puts a slow-moving body to
        /// sleep by itself.
        /// </summary>
        public void Sleep() { velocityField = angularVelocityField = pushed = twisted = Vector3.zero; sleeping = true; }
        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() { return sleeping; }

        static Vector3 Change(Vector3 f, ForceMode mode, float m)
        {
            float dt = Time.fixedDeltaTime;
            switch (mode)
            {
                case ForceMode.Impulse: return f / m;
                case ForceMode.VelocityChange: return f;
                case ForceMode.Acceleration: return f * dt;
                default: return f / m * dt;
            }
        }
        float Mass { get { return mass > 0f ? mass : 1f; } }
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode) { pushed += Change(force, mode, Mass); sleeping = false; }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }
        // Torque turns as if the inertia were the mass (no inertia tensor here).
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { twisted += Change(torque, mode, Mass); sleeping = false; }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }
        public Vector3 GetPointVelocity(Vector3 worldPoint) { return velocityField + Vector3.Cross(angularVelocityField, worldPoint - worldCenterOfMass); }

        internal void Integrate(float dt)
        {
            if (movePosition != null) { transform.position = movePosition.Value; movePosition = null; }
            if (moveRotation != null) { transform.rotation = moveRotation.Value; moveRotation = null; }
            if (isKinematic || sleeping) { pushed = twisted = Vector3.zero; return; }
            Vector3 v = (velocityField + pushed) * Mathf.Clamp01(1f - drag * dt);
            Vector3 w = (angularVelocityField + twisted) * Mathf.Clamp01(1f - angularDrag * dt);
            pushed = twisted = Vector3.zero;
            RigidbodyConstraints c = constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
            if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
            velocityField = v; angularVelocityField = w;
            if (v.sqrMagnitude > 0f) transform.position += v * dt;
            float angle = w.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0f) transform.rotation = Quaternion.AngleAxis(angle, w.normalized) * transform.rotation;
        }
    }
}
