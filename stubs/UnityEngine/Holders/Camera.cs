// Stand-in for the Unity engine (UnityEngine): Camera (orthographic, full screen) and AudioListener. Nothing is drawn or heard. Not the real engine.
namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public float orthographicSize { get; set; } = 5f;
        /// <summary>Width over height of the screen.</summary>
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>Orthographic: screen pixels (origin bottom left) to world; z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = orthographicSize, w = h * aspect;
            var local = new Vector3((position.x / Screen.width * 2f - 1f) * w, (position.y / Screen.height * 2f - 1f) * h, position.z);
            return transform.position + transform.rotation * local;
        }
    }

    public partial class AudioListener : Behaviour { }
}
