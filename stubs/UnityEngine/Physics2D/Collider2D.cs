// Stand-in for the Unity engine (UnityEngine): Collider2D, its world shape as closed paths, OverlapPoint, Distance, bounds. Not the real engine.
using System;

namespace UnityEngine
{
    public partial class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        // The shape in world space: closed paths, inside by the even-odd rule.
        internal virtual Vector2[][] WorldPaths() => Array.Empty<Vector2[]>();

        internal Vector2 World(Vector2 local) => transform.TransformPoint(local + offset);

        internal bool Live => this != null && enabled && gameObject.activeInHierarchy;

        public Bounds bounds
        {
            get
            {
                float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
                foreach (var path in WorldPaths())
                    foreach (var p in path)
                    {
                        minX = Math.Min(minX, p.x); minY = Math.Min(minY, p.y);
                        maxX = Math.Max(maxX, p.x); maxY = Math.Max(maxY, p.y);
                    }
                float z = transform.position.z;
                if (minX > maxX) return new Bounds(new Vector3(transform.position.x, transform.position.y, z), Vector3.zero);
                return new Bounds(new Vector3((minX + maxX) / 2f, (minY + maxY) / 2f, z), new Vector3(maxX - minX, maxY - minY, 0f));
            }
        }

        public bool OverlapPoint(Vector2 point) => Live && Shape2D.Contains(WorldPaths(), point);

        public ColliderDistance2D Distance(Collider2D other)
        {
            if (other == null || !Live || !other.Live) return new ColliderDistance2D();
            var a = WorldPaths();
            var b = other.WorldPaths();
            var d = Shape2D.Distance(a, b);
            return new ColliderDistance2D { isValid = true, pointA = d.pointA, pointB = d.pointB, normal = d.normal, distance = d.distance };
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
        // Replaced, never changed in place, so a clone made by copying fields keeps its own shape.
        Vector2[][] paths = { Array.Empty<Vector2>() };

        public int pathCount
        {
            get => paths.Length;
            set { var p = new Vector2[Math.Max(0, value)][]; for (int i = 0; i < p.Length; i++) p[i] = i < paths.Length ? paths[i] : Array.Empty<Vector2>(); paths = p; }
        }

        public Vector2[] points
        {
            get => paths.Length > 0 ? (Vector2[])paths[0].Clone() : Array.Empty<Vector2>();
            set { if (paths.Length == 0) pathCount = 1; SetPath(0, value); }
        }

        public Vector2[] GetPath(int index)
        {
            if (index < 0 || index >= paths.Length) throw new ArgumentOutOfRangeException(nameof(index), "Path index is out of bounds.");
            return (Vector2[])paths[index].Clone();
        }

        public void SetPath(int index, Vector2[] points)
        {
            if (index < 0 || index >= paths.Length) throw new ArgumentOutOfRangeException(nameof(index), "Path index is out of bounds.");
            var p = (Vector2[][])paths.Clone();
            p[index] = (Vector2[])(points ?? throw new ArgumentNullException(nameof(points))).Clone();
            paths = p;
        }

        public int GetTotalPointCount()
        {
            int n = 0;
            foreach (var p in paths) n += p.Length;
            return n;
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
