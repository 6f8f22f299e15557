// Stand-in for UnityEngine's physics (Rigidbody, Collider, BoxCollider, SphereCollider, CapsuleCollider,
// Collision, RaycastHit, Physics; Unity is not here). No physics engine: each fixed step a non-kinematic
// Rigidbody moves by its velocity (gravity, drag and position constraints applied); colliders have
// world bounds from their transform; when two enabled colliders' bounds begin or stop overlapping,
// OnTriggerEnter/Exit (a trigger involved, a Rigidbody on either side) or OnCollisionEnter/Exit (a
// non-kinematic Rigidbody on either side) go to both. Raycast and OverlapSphere answer from the bounds.
// The only collision response: a body moving down does not pass into a solid collider that has no
// Rigidbody (the ground); it comes to rest on its top with its downward speed zeroed, and while it
// rests there its horizontal speed falls off as with Unity's default friction (0.6).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Rigidbody() { Physics.bodies.Add(this); }

        public Vector3 velocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
        }
        public Vector3 position { get { return transform.position; } }
        public Quaternion rotation { get { return transform.rotation; } }

        // ForceMode.Force: the force acts over one fixed step.
        public void AddForce(Vector3 force)
        {
            if (!isKinematic) velocity += force / mass * Time.fixedDeltaTime;
        }

        // The push points away from the explosion and falls off linearly to nothing at the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            float k = explosionRadius > 0 ? 1f - away.magnitude / explosionRadius : 1f;
            if (k > 0) AddForce((away.sqrMagnitude > 0 ? away.normalized : Vector3.up) * explosionForce * k);
        }

        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
        public void WakeUp() { }

        internal void Integrate(float dt)
        {
            Vector3 v = velocity;
            if (useGravity) v += Physics.gravity * dt;
            v *= Mathf.Clamp01(1f - drag * dt);
            if (resting)
            {
                var flat = new Vector3(v.x, 0, v.z);
                float speed = flat.magnitude;
                if (speed > 0) flat *= Mathf.Max(0f, speed - Friction * Physics.gravity.magnitude * dt) / speed;
                v = new Vector3(flat.x, v.y, flat.z);
            }
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            velocity = v;
            transform.position += v * dt;
        }

        const float Friction = 0.6f;
        internal bool resting;

        // Lifts the body (its solid colliders given) out of the ground it moved down into; whether it rests on it.
        internal bool Land(IEnumerable<Collider> solids, List<Collider> ground)
        {
            bool landed = false;
            if (velocity.y > 0) return false;
            foreach (Collider own in solids)
                foreach (Collider solid in ground)
                {
                    Bounds a = own.bounds, b = solid.bounds;
                    float depth = b.max.y - a.min.y;
                    if (!a.Intersects(b) || depth > Mathf.Min(a.max.x, b.max.x) - Mathf.Max(a.min.x, b.min.x) || depth > Mathf.Min(a.max.z, b.max.z) - Mathf.Max(a.min.z, b.min.z)) continue;
                    transform.position += Vector3.up * depth;
                    velocity = new Vector3(velocity.x, 0, velocity.z);
                    landed = true;
                }
            return landed;
        }
    }

    public abstract class Collider : Component
    {
        protected Collider() { Physics.colliders.Add(this); }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }
        public Bounds bounds { get { return WorldBounds(); } }
        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

        internal abstract Bounds WorldBounds();

        internal bool Live { get { return !destroyed && enabled && gameObject != null && gameObject.IsLive; } }

        // The axis-aligned world box around a local box of the transform.
        internal static Bounds ToWorld(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 e = size * 0.5f;
            var b = new Bounds(t.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            return b;
        }

        // Rays starting inside the collider do not hit it, as in Unity.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            Bounds b = bounds;
            if (b.Contains(ray.origin) || !b.IntersectRay(ray, out float d) || d > maxDistance) return false;
            hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = this };
            // The normal of the box face the ray enters: the axis on which the hit point lies farthest out.
            Vector3 off = hitInfo.point - b.center, e = b.extents;
            int axis = 0;
            for (int i = 1; i < 3; i++)
                if (Mathf.Abs(off[i]) * e[axis] > Mathf.Abs(off[axis]) * e[i]) axis = i;
            Vector3 normal = Vector3.zero;
            normal[axis] = Mathf.Sign(off[axis]);
            hitInfo.normal = normal;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds WorldBounds() { return ToWorld(transform, center, size); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override Bounds WorldBounds()
        {
            Vector3 size = Vector3.one * (2f * radius);
            size[direction] = Mathf.Max(height, 2f * radius);
            return ToWorld(transform, center, size);
        }
    }

    public class Collision
    {
        internal Collision(Collider other)
        {
            collider = other;
            rigidbody = other.attachedRigidbody;
        }

        public Collider collider { get; }
        public Rigidbody rigidbody { get; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider.transform; } }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2), AllLayers = ~0;

        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        // Pairs in contact (ordered by instance id), with whether they met as triggers.
        static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

        static Physics() { EngineLoop.FixedStep += Step; }

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            var ray = new Ray(origin, direction);
            bool found = false;
            foreach (Collider c in LiveColliders())
                if (InMask(c, layerMask) && c.Raycast(ray, out RaycastHit hit, maxDistance) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            return found;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(origin, direction, out _, maxDistance, layerMask);
        }
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out _, maxDistance, layerMask);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            return LiveColliders().Where(c => InMask(c, layerMask) && (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }

        static bool InMask(Collider c, int layerMask) { return (layerMask & (1 << c.gameObject.layer)) != 0; }

        static List<Collider> LiveColliders()
        {
            colliders.RemoveAll(c => c.destroyed);
            return colliders.Where(c => c.Live).ToList();
        }

        static void Step()
        {
            float dt = Time.fixedDeltaTime;
            bodies.RemoveAll(b => b.destroyed);
            // Moving bodies changes no collider's life or body, only the bounds taken after.
            List<Collider> live = LiveColliders();
            var body = live.ToDictionary(c => c, c => c.attachedRigidbody);
            List<Collider> ground = live.Where(c => !c.isTrigger && body[c] == null).ToList();
            foreach (Rigidbody rb in bodies.ToArray())
                if (!rb.destroyed && rb.gameObject != null && rb.gameObject.IsLive && !rb.isKinematic)
                {
                    rb.Integrate(dt);
                    rb.resting = rb.Land(live.Where(c => !c.isTrigger && body[c] == rb), ground);
                }

            var box = live.ToDictionary(c => c, c => c.bounds);
            var now = new Dictionary<(Collider, Collider), bool>();
            foreach (Collider a in live)
            {
                Rigidbody ra = body[a];
                if (ra == null) continue;
                foreach (Collider b in live)
                {
                    Rigidbody rb = body[b];
                    var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    if (a == b || ra == rb || now.ContainsKey(key)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool reported = trigger || !ra.isKinematic || (rb != null && !rb.isKinematic);
                    if (reported && box[a].Intersects(box[b]))
                        now[key] = contacts.TryGetValue(key, out bool was) ? was : trigger;
                }
            }

            // Pairs whose collider was destroyed, disabled or deactivated drop out without an exit.
            var exited = contacts.Where(p => !now.ContainsKey(p.Key) && p.Key.Item1.Live && p.Key.Item2.Live).ToList();
            var entered = now.Where(p => !contacts.ContainsKey(p.Key)).ToList();
            contacts = now;
            foreach (var p in exited) Report(p.Key, p.Value, "Exit");
            foreach (var p in entered) Report(p.Key, p.Value, "Enter");
        }

        static void Report((Collider a, Collider b) pair, bool trigger, string phase)
        {
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            Send(pair.a, pair.b, message, trigger);
            Send(pair.b, pair.a, message, trigger);
        }

        // To the collider's object and, when its Rigidbody is on a parent, to that object too.
        static void Send(Collider self, Collider other, string message, bool trigger)
        {
            if (self.gameObject == null) return;
            object arg = trigger ? (object)other : new Collision(other);
            self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
