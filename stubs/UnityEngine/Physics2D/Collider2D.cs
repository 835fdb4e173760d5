// Stand-in for the Unity engine (UnityEngine): Collider2D, its world shape as closed paths, OverlapPoint, Distance, bounds. Not the real engine.
using System;

namespace UnityEngine
{
    public partial class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; }

        // The shape in world space: closed paths, inside by the even-odd rule.
        internal virtual Vector2[][] WorldPaths() => Array.Empty<Vector2[]>();

        internal Vector2 World(Vector2 local) => transform.TransformPoint(local + offset);

        internal bool Live => this != null && enabled && gameObject.activeInHierarchy;

        // The axis-aligned box around the world shape, at the object's depth.
        public Bounds bounds
        {
            get
            {
                var b = Shape2D.Box(WorldPaths());
                if (b.extents.x < 0f) b = new Bounds((Vector2)transform.position, Vector3.zero);
                b.center.z = transform.position.z;
                return b;
            }
        }

        public bool OverlapPoint(Vector2 point) => Live && Shape2D.Contains(WorldPaths(), point);

        public ColliderDistance2D Distance(Collider2D other)
        {
            if (other == null || !Live || !other.Live) return new ColliderDistance2D();
            return new ColliderDistance2D { distance = Shape2D.Distance(WorldPaths(), other.WorldPaths()) };
        }
    }

    public partial class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Vector2[][] WorldPaths()
        {
            float hx = size.x / 2f, hy = size.y / 2f;
            return new[] { new[] { World(new Vector2(-hx, -hy)), World(new Vector2(hx, -hy)), World(new Vector2(hx, hy)), World(new Vector2(-hx, hy)) } };
        }
    }

    public partial class PolygonCollider2D : Collider2D
    {
        // The local paths; serialized, so Instantiate gives the clone a copy of the shape.
        [SerializeField] Vector2[][] paths = { Array.Empty<Vector2>() };

        public Vector2[] points
        {
            get => (Vector2[])paths[0].Clone();
            set => SetPath(0, value);
        }

        public void SetPath(int index, Vector2[] points)
        {
            if (index < 0 || index >= paths.Length) throw new ArgumentOutOfRangeException(nameof(index), "Path index is out of bounds.");
            var p = (Vector2[][])paths.Clone();
            p[index] = (Vector2[])(points ?? throw new ArgumentNullException(nameof(points))).Clone();
            paths = p;
        }

        internal override Vector2[][] WorldPaths()
        {
            var w = new Vector2[paths.Length][];
            for (int i = 0; i < paths.Length; i++)
            {
                w[i] = new Vector2[paths[i].Length];
                for (int j = 0; j < w[i].Length; j++) w[i][j] = World(paths[i][j]);
            }
            return w;
        }
    }
}
