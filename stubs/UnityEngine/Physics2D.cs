// Stand-in for Unity's 2D physics: bodies, colliders and circle casts on world bounds (x, y).
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyInterpolation2D { Interpolate = 1 }

    public partial class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public bool isKinematic;
        public float gravityScale = 1f;
        public RigidbodyInterpolation2D interpolation;
        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
    }

    public partial class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        internal virtual Vector2 LocalSize { get { return Vector2.one; } }
        public Bounds bounds { get { return Physics.WorldBounds(transform, offset, new Vector3(LocalSize.x, LocalSize.y, 0f)); } }
    }

    public partial class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 LocalSize { get { return size; } }
    }

    public partial class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 LocalSize { get { return Vector2.one * radius * 2f; } }
    }

    public partial class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public partial struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static partial class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        internal static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;
        }

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance)
        {
            var end = origin + direction.normalized * distance;
            var swept = new Bounds(origin, Vector3.one * radius * 2f);
            swept.Encapsulate(new Bounds(end, Vector3.one * radius * 2f));
            // Hits come in scene order with only the collider set, and are found with one box
            // around the start and end circles; Unity sorts hits by distance and tests the swept
            // circle.
            return Physics.Live<Collider2D>().Where(c => Overlap(c.bounds, swept))
                .Select(c => new RaycastHit2D { collider = c }).ToArray();
        }
    }
}
