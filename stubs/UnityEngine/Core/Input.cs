// Stand-in for the Unity engine (UnityEngine): Input (keys, touches, mouse button 0 simulated from the first touch) as the host sets them for the next frame. Not the real engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Mouse0 = 323,
    }

    public static partial class Input
    {
        static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static Touch[] pendingTouches, current = new Touch[0];
        static bool inFrame;

        // ---- stand-in setters ----
        // Key down in the coming frame; up the frame after.
        public static void PressKey(KeyCode key) => pending.Add(key);
        // Touches for the coming frame only.
        public static void SetTouches(params Touch[] touches) => pendingTouches = touches;

        public static bool GetKeyDown(KeyCode key) => inFrame && down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => inFrame && up.Contains(key);
        // On a phone the first touch also acts as mouse button 0 (the engine's simulateMouseWithTouches).
        public static bool GetMouseButtonDown(int button) =>
            inFrame && button == 0 && System.Array.Exists(current, t => t.fingerId == 0 && t.phase == TouchPhase.Began);
        public static Touch[] touches => (Touch[])current.Clone();
        public static int touchCount => current.Length;
        public static Touch GetTouch(int index) => current[index];

        internal static void BeginFrame()
        {
            up.Clear();
            up.UnionWith(down);
            down.Clear();
            down.UnionWith(pending);
            pending.Clear();
            up.ExceptWith(down);
            current = pendingTouches ?? new Touch[0];
            pendingTouches = null;
            inFrame = true;
        }

        internal static void EndFrame()
        {
            current = new Touch[0];
            inFrame = false;
        }

        internal static void Clear()
        {
            pending.Clear(); down.Clear(); up.Clear();
            pendingTouches = null;
            current = new Touch[0];
            inFrame = false;
        }
    }
}
