// Stand-in for Unity's UnityEngine.Time (engine not available here).
namespace UnityEngine
{
    /// <summary>Engine time, advanced only by EngineLoop.Step.</summary>
    public static class Time
    {
        internal static double Now;

        public static float deltaTime { get; internal set; }
        public static float time => (float)Now;
        public static int frameCount { get; internal set; }
    }
}
