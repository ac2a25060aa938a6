// Stand-in for Unity's physics: bodies move by their velocity; colliders whose world bounds overlap send
// OnTriggerEnter / OnCollisionEnter (and the 2D forms) once on entry; queries test the same bounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Collider : Behaviour
    {
        public bool isTrigger;
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }
        public Bounds bounds { get { return Physics.WorldBounds(transform, LocalCenter, LocalSize); } }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }

    public partial class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return Vector3.one * radius * 2f; } }
    }

    public partial class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize
        {
            get
            {
                var s = Vector3.one * radius * 2f;
                s[direction] = Mathf.Max(height, radius * 2f);
                return s;
            }
        }
    }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public partial class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            bool massless = mode == ForceMode.VelocityChange || mode == ForceMode.Acceleration;
            bool impulse = mode == ForceMode.Impulse || mode == ForceMode.VelocityChange;
            // The velocity changes at once, even on a kinematic body; Unity applies an added force
            // during the next physics step and ignores it on kinematic bodies.
            velocity += force * (massless ? 1f : 1f / mass) * (impulse ? 1f : Time.fixedDeltaTime);
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 d = transform.position - (explosionPosition - Vector3.up * upwardsModifier);
            if (explosionRadius > 0f && (transform.position - explosionPosition).magnitude > explosionRadius) return;
            float falloff = explosionRadius > 0f ? 1f - (transform.position - explosionPosition).magnitude / explosionRadius : 1f;
            AddForce(d.normalized * explosionForce * falloff, mode);
        }
    }

    public partial class Collision
    {
        public Collider collider { get; internal set; }
    }

    public partial struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public partial struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static partial class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static readonly HashSet<(Object, Object)> touching = new HashSet<(Object, Object)>();
        internal static readonly List<Component> bodies = new List<Component>();

        internal static void Reset()
        {
            touching.Clear();
            bodies.Clear();
            Physics2D.gravity = new Vector2(0f, -9.81f);
        }

        /// <summary>
        /// Every shape is tested as these axis-aligned world bounds, so spheres and capsules
        /// overlap, are hit by rays and are found by OverlapSphere as boxes; Unity tests the actual
        /// shapes.
        /// </summary>
        internal static Bounds WorldBounds(Transform t, Vector3 center, Vector3 size)
        {
            var b = new Bounds(t.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                b.Encapsulate(t.TransformPoint(center + Vector3.Scale(corner, size)));
            }
            return b;
        }

        internal static IEnumerable<T> Live<T>() where T : Component
        {
            return bodies.OfType<T>().Where(c => !c.destroyed && (!(c is Behaviour b) || b.enabled) && c.gameObject.activeInHierarchy);
        }

        internal static void Simulate()
        {
            bodies.RemoveAll(c => c.destroyed);
            // Each call advances by the frame's deltaTime; Unity's physics advances in
            // fixedDeltaTime steps.
            float dt = Time.deltaTime;
            foreach (var rb in Live<Rigidbody>().ToArray())
            {
                if (rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                // Bodies only move; overlaps produce messages but no contact response, so bodies
                // pass through each other, unlike Unity.
                rb.transform.position += rb.velocity * dt;
            }
            foreach (var rb in Live<Rigidbody2D>().ToArray())
            {
                if (rb.isKinematic) continue;
                rb.velocity += Physics2D.gravity * rb.gravityScale * dt;
                rb.transform.position += (Vector3)(rb.velocity * dt);
                rb.transform.Rotate(0f, 0f, rb.angularVelocity * dt);
            }
            var now = new HashSet<(Object, Object)>();
            Enter(Live<Collider>().Select(c => (c, c.bounds, (Component)c.attachedRigidbody, c.isTrigger)), (p, q) => p.Intersects(q), "",
                (self, other) => new Collision { collider = other }, now);
            Enter(Live<Collider2D>().Select(c => (c, c.bounds, (Component)c.attachedRigidbody, c.isTrigger)), Physics2D.Overlap, "2D",
                (self, other) => new Collision2D { collider = other, otherCollider = self }, now);
            touching.Clear();
            touching.UnionWith(now);
        }

        /// <summary>Sends OnTriggerEnter or OnCollisionEnter (+ suffix) to both colliders of each pair that begins to overlap.</summary>
        static void Enter<T>(IEnumerable<(T, Bounds, Component, bool)> live, Func<Bounds, Bounds, bool> overlap, string suffix,
            Func<T, T, object> collision, HashSet<(Object, Object)> now) where T : Component
        {
            var colliders = live.ToArray();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    var (a, ab, ar, aTrigger) = colliders[i];
                    var (b, bb, br, bTrigger) = colliders[j];
                    // No layer collision matrix is applied, so any two layers can touch; Unity
                    // drops pairs whose layers are set not to collide.
                    if ((ar == null && br == null) || (ar != null && ar == br) || !overlap(ab, bb)) continue;
                    now.Add((a, b));
                    // This step sends only the Enter messages; Unity also sends the Stay and Exit
                    // forms.
                    if (touching.Contains((a, b))) continue;
                    bool trigger = aTrigger || bTrigger;
                    string message = (trigger ? "OnTriggerEnter" : "OnCollisionEnter") + suffix;
                    Send(a, ar, message, trigger ? b : collision(a, b));
                    Send(b, br, message, trigger ? a : collision(b, a));
                }
        }

        static void Send(Component self, Component body, string message, object arg)
        {
            if (self.destroyed) return;
            var targets = new List<GameObject> { self.gameObject };
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (var go in targets)
                foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
                    if (!b.destroyed && b.awoken) b.CallMessage(message, arg);
        }

        /// <summary>
        /// The mask -1 also hits objects on the Ignore Raycast layer; Unity's default mask leaves
        /// that layer out.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity, -1); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, -1); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default(RaycastHit);
            float best = maxDistance;
            bool found = false;
            foreach (var c in Live<Collider>())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.bounds.IntersectRay(ray, out float d) && d <= best)
                {
                    best = d;
                    found = true;
                    hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
                }
            }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var sphere = new Bounds(position, Vector3.one * radius * 2f);
            return Live<Collider>().Where(c => c.bounds.Intersects(sphere)).ToArray();
        }
    }
}
