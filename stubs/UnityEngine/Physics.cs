// Stand-in for UnityEngine's physics (the engine is not available here): 2D (x, y) box and sphere
// colliders, OverlapSphere, rigidbodies moved by their velocity each fixed step, and the collision
// and trigger messages of overlapping pairs, and the plainest collision response (push out, no bounce).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>The rigidbody on this object or the nearest parent that has one.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.gameObject.rigidbody;
                    if (rb) return rb;
                }
                return null;
            }
        }

        internal bool Live { get { return enabled && !destroyed && gameObject.Live; } }

        // The shape in world x, y, measured before use: a circle (r > 0) or a box (half-extents).
        [NonSerialized] internal Vector2 c, half;
        [NonSerialized] internal float r;
        internal virtual void Measure() { c = transform.position; half = Vector2.zero; r = 0; }

        /// <summary>The point of this shape nearest to p (p itself when inside).</summary>
        internal Vector2 Nearest(Vector2 p)
        {
            if (r > 0)
            {
                Vector2 d = p - c;
                float m = d.magnitude;
                return m <= r ? p : c + d * (r / m);
            }
            return new Vector2(Mathf.Clamp(p.x, c.x - half.x, c.x + half.x), Mathf.Clamp(p.y, c.y - half.y, c.y + half.y));
        }

        internal bool Overlaps(Vector2 p, float radius) { return (Nearest(p) - p).magnitude <= radius; }

        internal bool Overlaps(Collider o)
        {
            if (r > 0) return o.Overlaps(c, r);
            if (o.r > 0) return Overlaps(o.c, o.r);
            return Math.Abs(c.x - o.c.x) <= half.x + o.half.x && Math.Abs(c.y - o.c.y) <= half.y + o.half.y;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void Measure()
        {
            Vector3 s = transform.lossyScale;
            c = transform.TransformPoint(center);
            half = new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2);
            r = 0;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override void Measure()
        {
            Vector3 s = transform.lossyScale;
            c = transform.TransformPoint(center);
            half = Vector2.zero;
            r = Math.Max(radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)), 1e-4f);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;   // radians per second
        public float mass = 1;
        public float angularDrag = 0.05f;
        const float maxAngularVelocity = 7;   // radians per second, Unity's default cap
        public bool isKinematic;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;

        public Collider collider { get { return gameObject.collider; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += Change(force, mode, mass); }

        /// <summary>The body's inertia is taken as its mass.</summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { angularVelocity += Change(torque, mode, mass); }

        static Vector3 Change(Vector3 v, ForceMode mode, float mass)
        {
            switch (mode)
            {
                case ForceMode.Force: return v * (Time.deltaTime / mass);
                case ForceMode.Acceleration: return v * Time.deltaTime;
                case ForceMode.Impulse: return v / mass;
                default: return v;
            }
        }

        bool Frozen(RigidbodyConstraints c) { return (constraints & c) != 0; }

        /// <summary>Pushed by `by`, unless frozen on that axis; the velocity into the push is lost.</summary>
        internal void Push(Vector2 by)
        {
            if (Frozen(RigidbodyConstraints.FreezePositionX)) by.x = 0;
            if (Frozen(RigidbodyConstraints.FreezePositionY)) by.y = 0;
            transform.position += (Vector3)by;
            if (velocity.x * by.x < 0) velocity.x = 0;
            if (velocity.y * by.y < 0) velocity.y = 0;
        }

        internal void Move(float dt)
        {
            if (isKinematic) return;
            if (useGravity) velocity += Physics.gravity * dt;
            if (Frozen(RigidbodyConstraints.FreezePositionX)) velocity.x = 0;
            if (Frozen(RigidbodyConstraints.FreezePositionY)) velocity.y = 0;
            if (Frozen(RigidbodyConstraints.FreezePositionZ)) velocity.z = 0;
            transform.position += velocity * dt;

            angularVelocity *= 1 / (1 + angularDrag * dt);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            if (Frozen(RigidbodyConstraints.FreezeRotationX)) angularVelocity.x = 0;
            if (Frozen(RigidbodyConstraints.FreezeRotationY)) angularVelocity.y = 0;
            if (Frozen(RigidbodyConstraints.FreezeRotationZ)) angularVelocity.z = 0;
            if (angularVelocity.sqrMagnitude > 0)
                transform.rotation = Quaternion.Euler(angularVelocity * (dt * Mathf.Rad2Deg)) * transform.rotation;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    /// <summary>What OnCollisionEnter/Stay/Exit receive: the other side of the pair.</summary>
    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts;
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        internal static readonly List<Collider> colliders = new List<Collider>();   // creation order
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        // Pairs touching at the last step, with whether they met as a trigger.
        static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

        internal static void Clear() { colliders.Clear(); bodies.Clear(); touching.Clear(); }

        /// <summary>The enabled colliders on active objects that touch the circle (x, y), in
        /// creation order; z is ignored.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            var hits = new List<Collider>();
            foreach (Collider c in colliders)
                if (c.Live && (layerMask & (1 << c.gameObject.layer)) != 0)
                {
                    c.Measure();
                    if (c.Overlaps(position, radius)) hits.Add(c);
                }
            return hits.ToArray();
        }

        /// <summary>One fixed step: bodies move, then each overlapping pair gets its messages. A pair
        /// where a side is a trigger gets OnTrigger* if a side has a rigidbody; otherwise it gets
        /// OnCollision* if a side has a non-kinematic rigidbody, and then the response.</summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in bodies.ToArray())
                if (!rb.destroyed && rb.gameObject.Live) rb.Move(dt);

            var now = new Dictionary<(Collider, Collider), bool>();
            Collider[] live = colliders.FindAll(c => c.Live).ToArray();
            var body = new Rigidbody[live.Length];
            for (int i = 0; i < live.Length; i++) { live[i].Measure(); body[i] = live[i].attachedRigidbody; }
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider a = live[i], b = live[j];
                    Rigidbody ra = body[i], rb = body[j];
                    if ((ra == null && rb == null) || ra == (object)rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool dynamic = (ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic);
                    if (!trigger && !dynamic) continue;
                    if (a.Overlaps(b)) now[(a, b)] = trigger;
                }

            foreach (var pair in touching)
            {
                bool trigger;
                if (pair.Key.Item1.Live && pair.Key.Item2.Live && (!now.TryGetValue(pair.Key, out trigger) || trigger != pair.Value))
                    Send(pair.Key.Item1, pair.Key.Item2, pair.Value, "Exit");
            }
            foreach (var pair in now)
            {
                bool before;
                bool stay = touching.TryGetValue(pair.Key, out before) && before == pair.Value;
                Send(pair.Key.Item1, pair.Key.Item2, pair.Value, stay ? "Stay" : "Enter");
            }
            touching = now;
            foreach (var pair in now)
                if (!pair.Value) Separate(pair.Key.Item1, pair.Key.Item2);
        }

        /// <summary>The response, on the pair as the messages left it: a non-kinematic body is pushed
        /// out of a non-trigger collider along the shortest way (circles taken as their boxes), with
        /// no bounce; between two such bodies, each takes half.</summary>
        static void Separate(Collider a, Collider b)
        {
            if (!a.Live || !b.Live || a.isTrigger || b.isTrigger) return;
            Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
            if (ra != null && ra.isKinematic) ra = null;
            if (rb != null && rb.isKinematic) rb = null;
            if ((ra == null && rb == null) || ra == (object)rb) return;
            a.Measure(); b.Measure();
            Vector2 d = a.c - b.c;
            float ox = a.half.x + a.r + b.half.x + b.r - Math.Abs(d.x), oy = a.half.y + a.r + b.half.y + b.r - Math.Abs(d.y);
            if (ox <= 0 || oy <= 0) return;
            Vector2 push = ox < oy ? new Vector2(d.x < 0 ? -ox : ox, 0) : new Vector2(0, d.y < 0 ? -oy : oy);
            float share = ra != null && rb != null ? 0.5f : 1;
            if (ra != null) ra.Push(push * share);
            if (rb != null) rb.Push(push * -share);
        }

        static void Send(Collider a, Collider b, bool trigger, string phase)
        {
            Deliver(a, b, trigger, phase);
            Deliver(b, a, trigger, phase);
        }

        // To the collider's object, and to its rigidbody's object when that is another one.
        static void Deliver(Collider self, Collider other, bool trigger, string phase)
        {
            string method = (trigger ? "OnTrigger" : "OnCollision") + phase;
            object arg = other;
            if (!trigger)
            {
                Vector2 p = other.Nearest(self.c);
                arg = new Collision
                {
                    collider = other,
                    contacts = new[] { new ContactPoint { point = new Vector3(p.x, p.y, self.transform.position.z) } },
                };
            }
            GameObject target = self.gameObject;
            Rigidbody body = self.attachedRigidbody;
            Message(target, method, arg);
            if (body != null && body.gameObject != target) Message(body.gameObject, method, arg);
        }

        static void Message(GameObject go, string method, object arg)
        {
            if (!go.Live) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) Messages.Call(c, method, arg);
        }
    }
}
