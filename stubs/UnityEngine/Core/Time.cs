// Stand-in for the Unity engine (UnityEngine): Time, driven by Engine.Step. Not the real engine.
namespace UnityEngine
{
    public static partial class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void BeginFrame(float realSeconds)
        {
            frameCount++;
            unscaledDeltaTime = realSeconds;
            // Not capped here; Unity limits deltaTime to Time.maximumDeltaTime, a third of a
            // second by default.
            deltaTime = realSeconds * timeScale;
            unscaledTime += realSeconds;
            time += deltaTime;
        }

        internal static void Clear()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
