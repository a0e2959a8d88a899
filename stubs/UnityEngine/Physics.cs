// Stand-in of the Unity engine (not Unity's code): rigidbodies, sphere/box colliders, swept collisions and raycasts.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider thisCollider;
        public Collider otherCollider;
    }

    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
        public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider.transform; } }
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Transform transform
        {
            get { return collider == null ? null : rigidbody != null ? rigidbody.transform : collider.transform; }
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        internal bool Live { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }
        internal Vector3 WorldCenter { get { return transform.TransformPoint(LocalCenter); } }
        internal abstract Vector3 LocalCenter { get; }
        internal abstract float BoundingRadius { get; }                 // world space
        // Closest point of the solid to p (p itself when inside) and the outward normal there.
        internal abstract Vector3 Closest(Vector3 p, out Vector3 normal);
        // Ray from outside against the surface; dir is unit length.
        internal abstract bool Raycast(Vector3 origin, Vector3 dir, float maxDistance, out float t, out Vector3 normal);

        internal static float MaxAbs(Vector3 v) { return Mathf.Max(Mathf.Abs(v.x), Mathf.Max(Mathf.Abs(v.y), Mathf.Abs(v.z))); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override float BoundingRadius { get { return radius * MaxAbs(transform.lossyScale); } }

        internal override Vector3 Closest(Vector3 p, out Vector3 normal)
        {
            Vector3 c = WorldCenter, d = p - c;
            float r = BoundingRadius, m = d.magnitude;
            normal = m > 1e-6f ? d / m : Vector3.up;
            return m <= r ? p : c + normal * r;
        }

        internal override bool Raycast(Vector3 o, Vector3 dir, float maxDistance, out float t, out Vector3 normal)
        {
            return RaySphere(o, dir, WorldCenter, BoundingRadius, maxDistance, out t, out normal);
        }

        internal static bool RaySphere(Vector3 o, Vector3 dir, Vector3 c, float r, float maxDistance, out float t, out Vector3 normal)
        {
            t = 0; normal = Vector3.zero;
            Vector3 m = o - c;
            float b = Vector3.Dot(m, dir), cc = Vector3.Dot(m, m) - r * r;
            if (cc <= 0 || b > 0) return false;                         // starts inside, or points away
            float disc = b * b - cc;
            if (disc < 0) return false;
            t = -b - Mathf.Sqrt(disc);
            if (t > maxDistance) return false;
            normal = (o + dir * t - c).normalized;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 LocalCenter { get { return center; } }
        internal Vector3 HalfExtents
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f;
            }
        }
        internal override float BoundingRadius { get { return HalfExtents.magnitude; } }

        internal override Vector3 Closest(Vector3 p, out Vector3 normal)
        {
            Quaternion rot = transform.rotation;
            Vector3 c = WorldCenter, h = HalfExtents;
            Vector3 l = Quaternion.Inverse(rot) * (p - c);
            Vector3 q = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
            Vector3 d = l - q;
            if (d.sqrMagnitude > 1e-12f) normal = rot * d.normalized;
            else
            {
                // inside: the face of least penetration
                float dx = h.x - Mathf.Abs(l.x), dy = h.y - Mathf.Abs(l.y), dz = h.z - Mathf.Abs(l.z);
                Vector3 n = dx <= dy && dx <= dz ? new Vector3(Mathf.Sign(l.x), 0, 0)
                          : dy <= dz ? new Vector3(0, Mathf.Sign(l.y), 0) : new Vector3(0, 0, Mathf.Sign(l.z));
                normal = rot * n;
            }
            return c + rot * q;
        }

        internal override bool Raycast(Vector3 o, Vector3 dir, float maxDistance, out float t, out Vector3 normal)
        {
            float exit;
            Vector3 n;
            normal = Vector3.zero;
            if (!Slab(o, dir, HalfExtents, out t, out exit, out n) || t < 0 || t > maxDistance) return false;
            normal = transform.rotation * n;
            return true;
        }

        // Ray against the box grown by h (box space, rotated but unscaled); n is the entry face normal in box space.
        internal bool Slab(Vector3 o, Vector3 dir, Vector3 h, out float enter, out float exit, out Vector3 n)
        {
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            Vector3 lo = inv * (o - WorldCenter), ld = inv * dir;
            enter = float.NegativeInfinity; exit = float.PositiveInfinity; n = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? lo.x : i == 1 ? lo.y : lo.z;
                float di = i == 0 ? ld.x : i == 1 ? ld.y : ld.z;
                float hi = i == 0 ? h.x : i == 1 ? h.y : h.z;
                if (Mathf.Abs(di) < 1e-9f)
                {
                    if (oi < -hi || oi > hi) return false;
                    continue;
                }
                float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                float sign = -1f;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; sign = 1f; }
                if (t1 > enter)
                {
                    enter = t1;
                    n = i == 0 ? new Vector3(sign, 0, 0) : i == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign);
                }
                if (t2 < exit) exit = t2;
                if (enter > exit) return false;
            }
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public Vector3 centerOfMass;
        public float maxAngularVelocity = 7f;

        Vector3 acceleration, velocityChange, angularAcceleration, angularVelocityChange;
        HashSet<Collider> touching = new HashSet<Collider>();

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: acceleration += force / mass; break;
                case ForceMode.Acceleration: acceleration += force; break;
                case ForceMode.Impulse: velocityChange += force / mass; break;
                default: velocityChange += force; break;
            }
        }

        // Inertia is taken as the mass (a plain scalar stand-in for the inertia tensor).
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: angularAcceleration += torque / mass; break;
                case ForceMode.Acceleration: angularAcceleration += torque; break;
                case ForceMode.Impulse: angularVelocityChange += torque / mass; break;
                default: angularVelocityChange += torque; break;
            }
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }

        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

        internal override void EngineFixedUpdate(float dt)
        {
            if (destroyed || !gameObject.activeInHierarchy || isKinematic)
            {
                acceleration = velocityChange = angularAcceleration = angularVelocityChange = Vector3.zero;
                return;
            }
            if (useGravity) acceleration += Physics.gravity;
            velocity = (velocity + velocityChange + acceleration * dt) * Mathf.Clamp01(1f - drag * dt);
            angularVelocity = (angularVelocity + angularVelocityChange + angularAcceleration * dt) * Mathf.Clamp01(1f - angularDrag * dt);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            acceleration = velocityChange = angularAcceleration = angularVelocityChange = Vector3.zero;

            float w = angularVelocity.magnitude;
            if (w > 1e-6f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * transform.rotation;

            var mine = new List<Collider>();
            foreach (Collider c in GetComponentsInChildren<Collider>())
                if (c.Live && !c.isTrigger && c.attachedRigidbody == this) mine.Add(c);
            var others = new List<Collider>();
            foreach (Collider c in Host.All<Collider>())
                if (c.Live && !c.isTrigger && c.attachedRigidbody != this) others.Add(c);

            // Sweep; a contact already touching (resting, sliding) only takes the motion into it away, a new
            // contact stops the body there for this step and is reported.
            Vector3 move = velocity * dt;
            for (int pass = 0; pass < 4; pass++)
            {
                float length = move.magnitude, best = float.PositiveInfinity;
                if (length < 1e-9f) break;
                Vector3 dir = move / length, hitNormal = Vector3.zero, hitPoint = Vector3.zero;
                Collider hitMine = null, hitOther = null;
                foreach (Collider m in mine)
                    foreach (Collider o in others)
                    {
                        float t; Vector3 n, p;
                        // Each of the body's own colliders is swept as its bounding sphere, so a
                        // box on a moving body collides like the sphere around it, whereas Unity
                        // uses the collider's real shape.
                        if (Physics.SweepSphere(m.WorldCenter, m.BoundingRadius, dir, length, o, out t, out n, out p) && t < best)
                        {
                            best = t; hitMine = m; hitOther = o; hitNormal = n; hitPoint = p;
                        }
                    }
                if (hitOther == null) { transform.position += move; break; }

                transform.position += dir * Mathf.Max(0f, best - 1e-4f);
                Rigidbody otherBody = hitOther.attachedRigidbody;
                // The other body is never pushed or given velocity here, whereas Unity exchanges
                // momentum between two dynamic bodies.
                Vector3 relative = velocity - (otherBody != null ? otherBody.velocity : Vector3.zero);
                float into = Vector3.Dot(velocity, hitNormal);
                // Only the velocity into the surface is removed, with no bounce and no friction,
                // whereas Unity resolves contacts with the physic material's bounciness and
                // friction.
                if (into < 0) velocity -= hitNormal * into;
                bool known = touching.Contains(hitOther) || (otherBody != null && otherBody.touching.Contains(hitMine));
                touching.Add(hitOther);
                if (!known)
                {
                    // Only OnCollisionEnter is sent, once per new contact. Unity also sends
                    // OnCollisionStay and OnCollisionExit, plus OnTriggerEnter for trigger
                    // colliders, which this sweep leaves out.
                    Send(hitMine, hitOther, hitPoint, hitNormal, relative);
                    Send(hitOther, hitMine, hitPoint, -hitNormal, -relative);
                    break;
                }
                move = dir * (length - best);
                into = Vector3.Dot(move, hitNormal);
                if (into < 0) move -= hitNormal * into;
            }

            // Keep as touching only what is still in contact with one of my colliders.
            touching.RemoveWhere(o => o == null || !o.Live || !Touches(mine, o));
        }

        static bool Touches(List<Collider> mine, Collider o)
        {
            foreach (Collider m in mine)
            {
                Vector3 n, c = m.WorldCenter;
                if ((o.Closest(c, out n) - c).magnitude <= m.BoundingRadius + 0.01f) return true;
            }
            return false;
        }

        // Tells 'self's objects (collider's and its rigidbody's) that they hit 'other'.
        static void Send(Collider self, Collider other, Vector3 point, Vector3 normal, Vector3 relative)
        {
            // Each collision carries exactly one contact point, whereas Unity may report several.
            var collision = new Collision
            {
                collider = other, relativeVelocity = relative,
                contacts = new[] { new ContactPoint { point = point, normal = normal, thisCollider = self, otherCollider = other } }
            };
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) body.gameObject.SendEngineMessage("OnCollisionEnter", collision);
            self.gameObject.SendEngineMessage("OnCollisionEnter", collision);
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            bool found = false;
            foreach (Collider c in Host.All<Collider>())
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t; Vector3 n;
                if (c.Raycast(origin, dir, maxDistance, out t, out n) && (!found || t < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { point = origin + dir * t, normal = n, distance = t, collider = c };
                }
            }
            return found;
        }

        // A sphere (centre c, radius r) moving along unit dir for length against collider o: the first touch
        // (t along the path), the contact point on o's surface and the normal out of o.
        internal static bool SweepSphere(Vector3 c, float r, Vector3 dir, float length, Collider o, out float t, out Vector3 normal, out Vector3 point)
        {
            t = 0; normal = Vector3.zero; point = Vector3.zero;
            Vector3 n0;
            Vector3 q0 = o.Closest(c, out n0);
            if ((q0 - c).magnitude <= r)                                // touching/overlapping at the start
            {
                if (Vector3.Dot(dir, n0) > -1e-4f) return false;        // moving away (or along)
                normal = n0; point = q0;
                return true;
            }
            var sphere = o as SphereCollider;
            if (sphere != null)
            {
                Vector3 sc = sphere.WorldCenter;
                float sr = sphere.BoundingRadius;
                if (!SphereCollider.RaySphere(c, dir, sc, sr + r, length, out t, out normal)) return false;
                point = sc + normal * sr;
                return true;
            }
            var box = (BoxCollider)o;
            float enter, exit;
            Vector3 unused, h = box.HalfExtents;
            if (!box.Slab(c, dir, h + new Vector3(r, r, r), out enter, out exit, out unused)) return false;
            float a = Mathf.Max(0f, enter), b = Mathf.Min(exit, length);
            if (a > b) return false;
            // distance to the box along the path is convex: find its minimum, then the first point at distance r
            System.Func<float, float> dist = s => { Vector3 p = c + dir * s, nn; return (box.Closest(p, out nn) - p).magnitude; };
            float lo = a, hi = b;
            for (int i = 0; i < 60; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (dist(m1) <= dist(m2)) hi = m2; else lo = m1;
            }
            float tMin = (lo + hi) * 0.5f;
            if (dist(tMin) > r) return false;
            lo = a; hi = tMin;
            for (int i = 0; i < 50; i++)
            {
                float m = (lo + hi) * 0.5f;
                if (dist(m) > r) lo = m; else hi = m;
            }
            t = lo;
            Vector3 center = c + dir * t;
            point = box.Closest(center, out normal);
            return true;
        }
    }
}
