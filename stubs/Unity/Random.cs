// Stand-in for Unity's UnityEngine.Random (engine not available here).
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random Source = new System.Random();

        /// <summary>Integer form: max is exclusive (returns min when max &lt;= min).</summary>
        public static int Range(int min, int max) => max <= min ? min : Source.Next(min, max);

        /// <summary>Float form: max is inclusive.</summary>
        public static float Range(float min, float max) => min + (float)Source.NextDouble() * (max - min);
    }
}
