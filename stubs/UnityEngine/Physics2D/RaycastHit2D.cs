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
        public Vector2 pointA { get; set; }
        public Vector2 pointB { get; set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; set; }
        public bool isOverlapped => distance < 0f;
        public bool isValid { get; set; }
    }
}
