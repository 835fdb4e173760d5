// Stand-in for the Unity engine (UnityEngine): Random. Not the real engine.
namespace UnityEngine
{
    public static partial class Random
    {
        static readonly System.Random rng = new System.Random();

        // Float range: both ends inclusive.
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }
}
