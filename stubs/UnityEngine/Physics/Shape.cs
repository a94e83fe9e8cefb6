// Stand-in for the physics engine's geometry: a collider as an oriented box or a sphere, with overlap, closest-point and ray tests.
using System;

namespace UnityEngine
{
    internal struct Shape
    {
        const float Touch = 1e-3f;
        public bool sphere;
        public Vector3 center, half;
        public Quaternion rotation;
        public float radius;

        public static Shape Box(Vector3 center, Quaternion rotation, Vector3 half) { return new Shape { center = center, rotation = rotation, half = Abs(half) }; }
        public static Shape Ball(Vector3 center, float radius) { return new Shape { sphere = true, center = center, rotation = Quaternion.identity, radius = Math.Abs(radius) }; }
        public Shape Inflated(float r) { return sphere ? Ball(center, radius + r) : Box(center, rotation, half + new Vector3(r, r, r)); }
        static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }

        public Bounds bounds
        {
            get
            {
                if (sphere) return new Bounds(center, Vector3.one * (2f * radius));
                Vector3 ax = rotation * new Vector3(half.x, 0, 0), ay = rotation * new Vector3(0, half.y, 0), az = rotation * new Vector3(0, 0, half.z);
                Vector3 e = Abs(ax) + Abs(ay) + Abs(az);
                return new Bounds(center, e * 2f);
            }
        }

        public Vector3 ClosestPoint(Vector3 p)
        {
            if (sphere)
            {
                Vector3 d = p - center;
                return d.magnitude <= radius ? p : center + d.normalized * radius;
            }
            Vector3 l = Quaternion.Inverse(rotation) * (p - center);
            l = new Vector3(Mathf.Clamp(l.x, -half.x, half.x), Mathf.Clamp(l.y, -half.y, half.y), Mathf.Clamp(l.z, -half.z, half.z));
            return center + rotation * l;
        }

        // True when the shapes overlap by more than a touch (a body resting exactly on another does not count).
        public bool Overlaps(Shape o)
        {
            if (sphere && o.sphere) return (center - o.center).magnitude < radius + o.radius - Touch;
            if (o.sphere) return (ClosestPoint(o.center) - o.center).magnitude < o.radius - Touch;
            if (sphere) return o.Overlaps(this);
            Vector3[] a = Axes(), b = o.Axes();
            Vector3 t = o.center - center;
            for (int i = 0; i < 3; i++)
            {
                if (Separated(a[i], t, a, half, b, o.half)) return false;
                if (Separated(b[i], t, a, half, b, o.half)) return false;
            }
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                {
                    Vector3 axis = Vector3.Cross(a[i], b[j]);
                    if (axis.sqrMagnitude > 1e-8f && Separated(axis.normalized, t, a, half, b, o.half)) return false;
                }
            return true;
        }
        Vector3[] Axes() { return new[] { rotation * Vector3.right, rotation * Vector3.up, rotation * Vector3.forward }; }
        static bool Separated(Vector3 l, Vector3 t, Vector3[] a, Vector3 ha, Vector3[] b, Vector3 hb)
        {
            float ra = Math.Abs(Vector3.Dot(a[0], l)) * ha.x + Math.Abs(Vector3.Dot(a[1], l)) * ha.y + Math.Abs(Vector3.Dot(a[2], l)) * ha.z;
            float rb = Math.Abs(Vector3.Dot(b[0], l)) * hb.x + Math.Abs(Vector3.Dot(b[1], l)) * hb.y + Math.Abs(Vector3.Dot(b[2], l)) * hb.z;
            return Math.Abs(Vector3.Dot(t, l)) >= ra + rb - Touch;
        }

        // Ray test: distance along the (normalised) direction; a ray starting inside hits at distance 0.
        public bool Raycast(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = -dir;
            if (sphere)
            {
                Vector3 oc = origin - center;
                float b = Vector3.Dot(oc, dir), c = Vector3.Dot(oc, oc) - radius * radius;
                // A ray whose origin is inside or on the sphere reports a hit at distance 0 with
                // normal -dir, and the box path below does the same, whereas Unity's
                // Physics.Raycast does not detect a collider that contains the ray origin.
                if (c <= 0f) return true;
                float disc = b * b - c;
                if (b > 0f || disc < 0f) return false;
                distance = -b - (float)Math.Sqrt(disc);
                if (distance > maxDistance) return false;
                normal = (origin + dir * distance - center).normalized;
                return true;
            }
            Quaternion inv = Quaternion.Inverse(rotation);
            Vector3 lo = inv * (origin - center), ld = inv * dir;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float o = lo[i], d = ld[i], h = half[i];
                if (Math.Abs(d) < 1e-8f) { if (o < -h || o > h) return false; continue; }
                float t1 = (-h - o) / d, t2 = (h - o) / d;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tmin) { tmin = t1; axis = i; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (tmax < 0f) return false;
            if (tmin <= 0f || axis < 0) return true;
            if (tmin > maxDistance) return false;
            distance = tmin;
            Vector3 n = Vector3.zero;
            n[axis] = ld[axis] > 0f ? -1f : 1f;
            normal = rotation * n;
            return true;
        }
    }
}
