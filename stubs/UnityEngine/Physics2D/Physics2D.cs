// Stand-in for the Unity engine (UnityEngine): Physics2D raycasts against collider shapes in world space, and trigger messages. Not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Physics2D
    {
        // Enabled colliders of active objects; raycasts hit triggers too (the engine's default queriesHitTriggers).
        static IEnumerable<Collider2D> LiveColliders()
        {
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
                if (c.Live) yield return c;
        }

        // The nearest hit along the ray; a ray starting inside a collider hits it at distance 0 with normal -direction.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var best = new RaycastHit2D();
            Vector2 dir = direction.normalized;
            if (dir == Vector2.zero || distance < 0f || float.IsNaN(distance)) return best;
            float bestT = float.MaxValue;
            foreach (var c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var paths = c.WorldPaths();
                float t; Vector2 n;
                if (Shape2D.Contains(paths, origin)) { t = 0f; n = -dir; }
                else if (!Shape2D.Ray(paths, origin, dir, distance, out t, out n)) continue;
                if (t >= bestT) continue;
                bestT = t;
                best = new RaycastHit2D { collider = c, point = origin + dir * t, normal = n, distance = t,
                    fraction = float.IsInfinity(distance) ? 0f : (distance > 0f ? t / distance : 0f) };
            }
            return best;
        }

        // Current overlapping pairs that include a trigger.
        static readonly HashSet<(Collider2D, Collider2D)> pairs = new HashSet<(Collider2D, Collider2D)>(Unordered.Instance);

        internal static void Clear() => pairs.Clear();   // Engine.Reset

        sealed class Unordered : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public static readonly Unordered Instance = new Unordered();
            public bool Equals((Collider2D, Collider2D) p, (Collider2D, Collider2D) q) =>
                (ReferenceEquals(p.Item1, q.Item1) && ReferenceEquals(p.Item2, q.Item2)) || (ReferenceEquals(p.Item1, q.Item2) && ReferenceEquals(p.Item2, q.Item1));
            public int GetHashCode((Collider2D, Collider2D) p) =>
                System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.Item1) ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.Item2);
        }

        /// <summary>
        /// Unity also sends OnTriggerStay2D to both colliders of each overlapping pair on every
        /// physics step; this stub never sends it, only OnTriggerExit2D and OnTriggerEnter2D when a
        /// pair leaves or joins the set.
        /// </summary>
        internal static void StepTriggers()
        {
            var live = new List<Collider2D>(LiveColliders());
            var shapes = new Vector2[live.Count][][];
            var boxes = new Bounds[live.Count];
            for (int i = 0; i < live.Count; i++) { shapes[i] = live[i].WorldPaths(); boxes[i] = Shape2D.Box(shapes[i]); }

            var now = new HashSet<(Collider2D, Collider2D)>(Unordered.Instance);
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    // Unity reports trigger contacts only when at least one of the two colliders
                    // is attached to a Rigidbody2D, and only for layers its collision matrix lets
                    // meet; this stub checks neither, so any overlapping pair with a trigger
                    // counts.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (ReferenceEquals(a.gameObject, b.gameObject)) continue;
                    if (!Shape2D.BoxesTouch(boxes[i], boxes[j]) || !Shape2D.Overlap(shapes[i], shapes[j])) continue;
                    now.Add((a, b));
                }

            var exited = new List<(Collider2D, Collider2D)>();
            foreach (var p in pairs) if (!now.Contains(p)) exited.Add(p);
            var entered = new List<(Collider2D, Collider2D)>();
            foreach (var p in now) if (!pairs.Contains(p)) entered.Add(p);
            pairs.Clear();
            pairs.UnionWith(now);

            foreach (var (a, b) in exited) { Send(a, "OnTriggerExit2D", b); Send(b, "OnTriggerExit2D", a); }
            foreach (var (a, b) in entered)
            {
                // A script may have disabled or deactivated one of them during an earlier message.
                if (!a.Live || !b.Live) { pairs.Remove((a, b)); continue; }
                Send(a, "OnTriggerEnter2D", b); Send(b, "OnTriggerEnter2D", a);
            }
        }

        static void Send(Collider2D to, string message, Collider2D other)
        {
            if (to != null) to.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }
    }

    // Geometry of closed paths in world space (even-odd inside), shared by the collider queries.
    internal static partial class Shape2D
    {
        public static bool Contains(Vector2[][] paths, Vector2 p)
        {
            bool inside = false;
            foreach (var path in paths)
                for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
                {
                    Vector2 a = path[i], b = path[j];
                    if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
                }
            return inside;
        }

        // Nearest crossing of an edge by the ray within maxDist; the normal is the edge's, facing the ray.
        public static bool Ray(Vector2[][] paths, Vector2 o, Vector2 d, float maxDist, out float bestT, out Vector2 normal)
        {
            bestT = float.MaxValue; normal = Vector2.zero;
            foreach (var path in paths)
                for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
                {
                    Vector2 a = path[j], e = path[i] - path[j];
                    float den = Cross(d, e);
                    if (Math.Abs(den) < 1e-12f) continue;
                    Vector2 ao = a - o;
                    float t = Cross(ao, e) / den, s = Cross(ao, d) / den;
                    if (t < 0f || t > maxDist || s < 0f || s > 1f || t >= bestT) continue;
                    bestT = t;
                    var n = new Vector2(e.y, -e.x).normalized;
                    normal = Vector2.Dot(n, d) > 0f ? -n : n;
                }
            return bestT != float.MaxValue;
        }

        public static bool Overlap(Vector2[][] a, Vector2[][] b)
        {
            foreach (var pa in a)
                for (int i = 0, j = pa.Length - 1; i < pa.Length; j = i++)
                    foreach (var pb in b)
                        for (int k = 0, l = pb.Length - 1; k < pb.Length; l = k++)
                            if (SegmentsCross(pa[j], pa[i], pb[l], pb[k])) return true;
            foreach (var pa in a) if (pa.Length > 0 && Contains(b, pa[0])) return true;
            foreach (var pb in b) if (pb.Length > 0 && Contains(a, pb[0])) return true;
            return false;
        }

        // Separation between two shapes: the gap when apart; when they overlap, minus the depth
        // (exact by separating axes for two convex shapes such as boxes; with a concave polygon,
        // the deepest vertex of one shape inside the other).
        public static float Distance(Vector2[][] a, Vector2[][] b)
        {
            if (!Overlap(a, b))
                return Math.Min(Gap(a, b, false), Gap(b, a, false));
            if (Convex(a) && Convex(b)) return -Depth(a[0], b[0]);
            return -Math.Max(Gap(a, b, true), Gap(b, a, true));
        }

        // Apart: the least distance from a vertex of one to an edge of the other. Inside: the
        // greatest distance from a vertex of one inside the other to the other's edges.
        static float Gap(Vector2[][] from, Vector2[][] to, bool inside)
        {
            float best = inside ? 0f : float.MaxValue;
            foreach (var path in from)
                foreach (var v in path)
                {
                    if (inside && !Contains(to, v)) continue;
                    float dv = float.MaxValue;
                    foreach (var tp in to)
                        for (int i = 0, j = tp.Length - 1; i < tp.Length; j = i++)
                            dv = Math.Min(dv, (Closest(tp[j], tp[i], v) - v).magnitude);
                    if (dv != float.MaxValue) best = inside ? Math.Max(best, dv) : Math.Min(best, dv);
                }
            return best;
        }

        static bool Convex(Vector2[][] paths)
        {
            if (paths.Length != 1 || paths[0].Length < 3) return false;
            var p = paths[0];
            int sign = 0;
            for (int i = 0; i < p.Length; i++)
            {
                float c = Cross(p[(i + 1) % p.Length] - p[i], p[(i + 2) % p.Length] - p[(i + 1) % p.Length]);
                int s = c > 0f ? 1 : c < 0f ? -1 : 0;
                if (s != 0 && sign != 0 && s != sign) return false;
                if (s != 0) sign = s;
            }
            return true;
        }

        // Separating axes: the least overlap along the edge normals of either shape.
        static float Depth(Vector2[] a, Vector2[] b)
        {
            float depth = float.MaxValue;
            foreach (var poly in new[] { a, b })
                for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                {
                    Vector2 n = new Vector2(poly[i].y - poly[j].y, poly[j].x - poly[i].x).normalized;
                    if (n == Vector2.zero) continue;
                    Project(a, n, out float minA, out float maxA);
                    Project(b, n, out float minB, out float maxB);
                    depth = Math.Min(depth, Math.Min(maxA, maxB) - Math.Max(minA, minB));
                }
            return depth;
        }

        static void Project(Vector2[] poly, Vector2 n, out float min, out float max)
        {
            min = float.MaxValue; max = float.MinValue;
            foreach (var v in poly) { float d = Vector2.Dot(v, n); min = Math.Min(min, d); max = Math.Max(max, d); }
        }

        public static Bounds Box(Vector2[][] paths)
        {
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            foreach (var path in paths)
                foreach (var p in path)
                {
                    minX = Math.Min(minX, p.x); minY = Math.Min(minY, p.y);
                    maxX = Math.Max(maxX, p.x); maxY = Math.Max(maxY, p.y);
                }
            if (minX > maxX) return new Bounds(Vector3.zero, new Vector3(-1f, -1f, 0f));
            return new Bounds(new Vector3((minX + maxX) / 2f, (minY + maxY) / 2f, 0f), new Vector3(maxX - minX, maxY - minY, 0f));
        }

        public static bool BoxesTouch(Bounds a, Bounds b) =>
            a.extents.x >= 0f && b.extents.x >= 0f &&
            a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;

        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        static Vector2 Closest(Vector2 a, Vector2 b, Vector2 p)
        {
            Vector2 ab = b - a;
            float len2 = ab.sqrMagnitude;
            float t = len2 > 0f ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / len2) : 0f;
            return a + ab * t;
        }

        static bool SegmentsCross(Vector2 p1, Vector2 p2, Vector2 q1, Vector2 q2)
        {
            float d1 = Cross(q2 - q1, p1 - q1), d2 = Cross(q2 - q1, p2 - q1), d3 = Cross(p2 - p1, q1 - p1), d4 = Cross(p2 - p1, q2 - p1);
            if (((d1 > 0f && d2 < 0f) || (d1 < 0f && d2 > 0f)) && ((d3 > 0f && d4 < 0f) || (d3 < 0f && d4 > 0f))) return true;
            return (d1 == 0f && OnSegment(q1, q2, p1)) || (d2 == 0f && OnSegment(q1, q2, p2))
                || (d3 == 0f && OnSegment(p1, p2, q1)) || (d4 == 0f && OnSegment(p1, p2, q2));
        }

        static bool OnSegment(Vector2 a, Vector2 b, Vector2 p) =>
            Math.Min(a.x, b.x) <= p.x && p.x <= Math.Max(a.x, b.x) && Math.Min(a.y, b.y) <= p.y && p.y <= Math.Max(a.y, b.y);
    }
}
