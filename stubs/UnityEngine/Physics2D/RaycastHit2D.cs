// Stand-in for the Unity engine (UnityEngine): RaycastHit2D and ColliderDistance2D. Not the real engine.
namespace UnityEngine
{
    public partial struct RaycastHit2D
    {
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Collider2D collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public partial struct ColliderDistance2D
    {
        // Apart: the gap between the shapes; overlapping: minus the depth.
        public float distance { get; set; }
    }
}
