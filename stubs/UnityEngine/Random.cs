// Stand-in for the Unity engine (not the engine): Random, seeded so runs repeat.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random(1);

        public static void InitState(int seed) { rng = new System.Random(seed); }
        public static float value { get { return (float)rng.NextDouble(); } }
        public static int Range(int min, int max) { return min >= max ? min : rng.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }
}
