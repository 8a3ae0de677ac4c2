// Stand-in for Unity's UnityEngine.PlayerPrefs (engine not available here): kept in memory.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> Ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Ints.TryGetValue(key, out var value) ? value : defaultValue;
        public static void SetInt(string key, int value) => Ints[key] = value;
        public static void DeleteAll() => Ints.Clear();
    }
}
