// Stand-in for Unity's Collision and ContactPoint: what OnCollisionEnter/Stay/Exit receive about the other collider.
namespace UnityEngine
{
    public struct ContactPoint
    {
        internal Vector3 m_Point, m_Normal;
        internal Collider m_This, m_Other;
        internal float m_Separation;
        public Vector3 point { get { return m_Point; } }
        public Vector3 normal { get { return m_Normal; } }
        public Collider thisCollider { get { return m_This; } }
        public Collider otherCollider { get { return m_Other; } }
        public float separation { get { return m_Separation; } }
    }

    public class Collision
    {
        /// <summary>
        /// self is not stored: collider, rigidbody, gameObject and transform all describe the other
        /// object, as Unity's Collision does for its receiver.
        /// </summary>
        internal Collision(Collider self, Collider other, Vector3 relativeVelocity, ContactPoint[] contacts)
        {
            collider = other;
            rigidbody = other != null ? other.attachedRigidbody : null;
            this.relativeVelocity = relativeVelocity;
            this.contacts = contacts;
        }

        public Collider collider { get; }
        public Rigidbody rigidbody { get; }
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null; } }
        public Vector3 relativeVelocity { get; }
        public ContactPoint[] contacts { get; }
        public int contactCount { get { return contacts.Length; } }
        public ContactPoint GetContact(int index) { return contacts[index]; }
    }
}
