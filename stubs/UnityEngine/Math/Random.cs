// Stand-in for the Unity engine (UnityEngine): Random. Not the real engine.
namespace UnityEngine
{
    public static partial class Random
    {
        static readonly System.Random rng = new System.Random();

        // Float range: both ends inclusive, as in the engine (Next() gives 0..int.MaxValue - 1, so the factor reaches 1).
        public static float Range(float min, float max) => min + (float)(rng.Next() / (double)(int.MaxValue - 1)) * (max - min);
    }
}
