// Stand-in for the physics step: wheels drive their bodies, bodies move by velocity, and overlapping colliders get trigger/collision enter/stay/exit messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Host
    {
        static partial void InitPhysics()
        {
            PhysicsStep += PhysicsWorld.Step;
            FrameEnded += PhysicsWorld.FrameEnded;
            Resetting += PhysicsWorld.Reset;
            OnCreatePrimitive += PhysicsWorld.AddPrimitiveCollider;
        }
    }

    internal static class PhysicsWorld
    {
        class Contact { public Collider a, b; public bool trigger; }
        static Dictionary<(int, int, bool), Contact> contacts = new Dictionary<(int, int, bool), Contact>();
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        static (int, int) Key(Collider a, Collider b) { int x = a.GetInstanceID(), y = b.GetInstanceID(); return x < y ? (x, y) : (y, x); }
        internal static void Ignore(Collider a, Collider b, bool ignore) { if (ignore) ignored.Add(Key(a, b)); else ignored.Remove(Key(a, b)); }
        internal static bool Ignored(Collider a, Collider b) { return ignored.Contains(Key(a, b)); }

        internal static void Reset() { contacts.Clear(); ignored.Clear(); platforms.Clear(); Physics.gravity = new Vector3(0f, -9.81f, 0f); Physics.queriesHitTriggers = true; }

        // Enabled colliders on active objects; wheels are rays in Unity and take no part.
        internal static IEnumerable<Collider> Colliders()
        {
            foreach (Object o in Host.FindObjects(typeof(Collider), false))
                if (o is Collider c && c.enabledField && !(c is WheelCollider)) yield return c;
        }

        internal static void AddPrimitiveCollider(GameObject go, PrimitiveType type)
        {
            switch (type)
            {
                case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
                case PrimitiveType.Capsule: go.AddComponent<CapsuleCollider>(); break;
                case PrimitiveType.Cylinder: go.AddComponent<CapsuleCollider>(); break;
                case PrimitiveType.Cube: go.AddComponent<BoxCollider>(); break;
                default: go.AddComponent<MeshCollider>(); break;
            }
        }

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (var group in Host.FindObjects(typeof(WheelCollider), false).Cast<WheelCollider>().Where(w => w.enabledField).GroupBy(w => w.attachedRigidbody))
                if (group.Key != null) DriveWheels(group.Key, group.ToList(), dt);
            List<Rigidbody> bodies = Host.FindObjects(typeof(Rigidbody), false).Cast<Rigidbody>().Where(rb => rb).ToList();
            foreach (Rigidbody rb in bodies) rb.Integrate(dt);
            CarryRiders(bodies);
            stepped = true;
            // Contacts here only raise messages. Unlike Unity, overlapping solid colliders are
            // never pushed apart, and their velocities are left as integrated.
            UpdateContacts();
        }

        // A kinematic body moved by its transform (a lift's platform) carries the free bodies standing on it: a body whose
        // colliders' bottom is within 0.3 of the platform's solid top, its centre over the platform, moves as it moved since
        // the last step. Moves while no step runs (the game paused) carry nothing.
        static readonly Dictionary<Rigidbody, Vector3> platforms = new Dictionary<Rigidbody, Vector3>();
        static bool stepped;

        static void CarryRiders(List<Rigidbody> bodies)
        {
            foreach (Rigidbody platform in bodies.Where(b => b.isKinematic))
            {
                Vector3 now = platform.transform.position;
                if (platforms.TryGetValue(platform, out Vector3 before) && before != now && SolidBounds(platform, out Bounds top))
                {
                    Vector3 delta = now - before;
                    top.center -= delta;
                    foreach (Rigidbody rider in bodies)
                        if (!rider.isKinematic && SolidBounds(rider, out Bounds b) && Math.Abs(b.min.y - top.max.y) <= 0.3f
                            && b.center.x >= top.min.x && b.center.x <= top.max.x && b.center.z >= top.min.z && b.center.z <= top.max.z)
                            rider.transform.position += delta;
                }
                platforms[platform] = now;
            }
        }

        static bool SolidBounds(Rigidbody body, out Bounds bounds)
        {
            bounds = default(Bounds);
            bool any = false;
            foreach (Collider c in body.GetComponentsInChildren<Collider>())
            {
                if (!c.Live || c.isTrigger || c is WheelCollider || c.attachedRigidbody != body) continue;
                Bounds b = c.Shape().bounds;
                if (any) bounds.Encapsulate(b); else bounds = b;
                any = true;
            }
            return any;
        }

        internal static void FrameEnded()
        {
            foreach (Rigidbody platform in platforms.Keys.ToList())
                if (!platform) platforms.Remove(platform);
                else if (!stepped) platforms[platform] = platform.transform.position;
            stepped = false;
        }

        // A plain car: motor torque pushes and brake torque slows along the body's forward, the wheels' grip drops
        // sideways sliding, and the steered wheels turn the body by speed * tan(steer) / wheelbase.
        static void DriveWheels(Rigidbody body, List<WheelCollider> wheels, float dt)
        {
            Transform t = body.transform;
            Vector3 fwd = t.forward, up = t.up, v = body.velocity;
            float speed = Vector3.Dot(v, fwd), mass = body.mass > 0f ? body.mass : 1f;
            if (!body.isKinematic)
            {
                float drive = 0f, brake = 0f, steer = 0f, minZ = float.MaxValue, maxZ = float.MinValue;
                int steered = 0;
                foreach (WheelCollider w in wheels)
                {
                    float r = Math.Max(w.radius, 0.01f);
                    drive += w.motorTorque / r;
                    brake += Math.Abs(w.brakeTorque) / r;
                    if (Math.Abs(w.steerAngle) > 0.01f) { steer += w.steerAngle; steered++; }
                    float z = t.InverseTransformPoint(w.transform.TransformPoint(w.center)).z;
                    minZ = Math.Min(minZ, z); maxZ = Math.Max(maxZ, z);
                }
                // Unlike Unity's WheelCollider, torque acts here whether or not a wheel touches
                // anything, with no suspension and no tyre slip.
                speed += drive / mass * dt;
                float stop = brake / mass * dt;
                speed = Math.Abs(speed) <= stop ? 0f : speed - Math.Sign(speed) * stop;
                float yaw = 0f;
                if (steered > 0)
                {
                    float wheelbase = maxZ - minZ > 0.1f ? maxZ - minZ : 2.5f;
                    yaw = speed * (float)Math.Tan(steer / steered * Mathf.Deg2Rad) / wheelbase;
                }
                if (drive != 0f || speed != 0f || yaw != 0f || v != Vector3.zero)
                {
                    body.velocity = fwd * speed + up * Vector3.Dot(v, up);
                    body.angularVelocity = up * yaw;
                }
            }
            foreach (WheelCollider w in wheels)
            {
                float r = Math.Max(w.radius, 0.01f);
                // rpm follows the body's forward speed here, so a wheel never spins faster or
                // slower than the ground as it can in Unity.
                w.rpm = speed / (2f * Mathf.PI * r) * 60f;
                w.spin = (w.spin + speed / r * dt * Mathf.Rad2Deg) % 360f;
            }
        }

        class Entry { public Collider c; public Shape shape; public Bounds bounds; public Rigidbody rb; public bool mover; }

        static void UpdateContacts()
        {
            var all = new List<Entry>();
            foreach (Collider c in Colliders())
            {
                Rigidbody rb = c.attachedRigidbody;
                if (rb != null && !rb.detectCollisions) continue;
                Shape s = c.Shape();
                all.Add(new Entry { c = c, shape = s, bounds = s.bounds, rb = rb, mover = rb != null || c is CharacterController });
            }
            var now = new Dictionary<(int, int, bool), Contact>();
            for (int i = 0; i < all.Count; i++)
            {
                Entry a = all[i];
                if (!a.mover) continue;
                for (int j = 0; j < all.Count; j++)
                {
                    Entry b = all[j];
                    if (i == j || b.mover && j < i) continue;
                    if (a.rb != null && a.rb == b.rb) continue;
                    bool trigger = a.c.isTrigger || b.c.isTrigger;
                    if (!trigger && !(a.rb != null && !a.rb.isKinematic) && !(b.rb != null && !b.rb.isKinematic)) continue;
                    if (!a.bounds.Intersects(b.bounds) || Ignored(a.c, b.c) || !a.shape.Overlaps(b.shape)) continue;
                    (int x, int y) = Key(a.c, b.c);
                    now[(x, y, trigger)] = new Contact { a = a.c, b = b.c, trigger = trigger };
                }
            }
            var before = contacts;
            contacts = now;
            // As in Unity, a collider destroyed or switched off while touching sends no exit.
            foreach (var p in before)
                if (!now.ContainsKey(p.Key) && Present(p.Value.a) && Present(p.Value.b)) Send(p.Value, "Exit");
            foreach (var p in now)
                Send(p.Value, before.ContainsKey(p.Key) ? "Stay" : "Enter");
        }

        static bool Present(Collider c) { return c && c.enabledField && c.gameObject.activeInHierarchy; }

        // OnTrigger*/OnCollision* to the scripts of each collider's object and of its body's object (once each).
        static void Send(Contact contact, string phase)
        {
            Collider a = contact.a, b = contact.b;
            if (contact.trigger)
            {
                SendTo(a, "OnTrigger" + phase, b);
                SendTo(b, "OnTrigger" + phase, a);
                return;
            }
            Vector3 va = Velocity(a), vb = Velocity(b);
            SendTo(a, "OnCollision" + phase, Hit(a, b, vb - va));
            SendTo(b, "OnCollision" + phase, Hit(b, a, va - vb));
        }

        static Vector3 Velocity(Collider c)
        {
            Rigidbody rb = c.attachedRigidbody;
            return rb != null ? rb.velocity : c is CharacterController cc ? cc.velocity : Vector3.zero;
        }

        static Collision Hit(Collider self, Collider other, Vector3 relativeVelocity)
        {
            var contacts = new ContactPoint[0];
            if (self && other)
            {
                Shape mine = self.Shape(), theirs = other.Shape();
                Vector3 p = theirs.ClosestPoint(mine.center), n = mine.center - p;
                // Only one contact point is built, at the other shape's point nearest this shape's
                // centre, and its separation stays 0. Unity reports the actual contact points with
                // their separation.
                contacts = new[] { new ContactPoint { m_Point = p, m_Normal = n.sqrMagnitude > 0f ? n.normalized : Vector3.up, m_This = self, m_Other = other } };
            }
            return new Collision(self, other, relativeVelocity, contacts);
        }

        static void SendTo(Collider self, string message, object arg)
        {
            if (!self || !self.gameObject.activeInHierarchy) return;
            GameObject go = self.gameObject;
            Rigidbody rb = self.attachedRigidbody;
            SendToObject(go, message, arg);
            if (rb != null && rb.gameObject != go && rb.gameObject.activeInHierarchy) SendToObject(rb.gameObject, message, arg);
        }

        static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken) Messages.Send(mb, message, arg, true);
        }
    }
}
