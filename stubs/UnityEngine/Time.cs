// Stand-in for the Unity engine (not the engine): Time, advanced by the host's fixed frame step.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, unscaledD;
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get { return (float)timeD; } }
        public static float unscaledTime { get { return (float)unscaledD; } }
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            timeD = unscaledD = 0;
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = 0;
            frameCount = 0;
        }

        internal static void Tick(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            unscaledD += step;
            timeD += deltaTime;
        }
    }
}
