// Stand-in for Unity's UnityEngine.Application (engine not available here).
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>Never the editor: this is a player build.</summary>
        public static bool isEditor => false;

        public static string persistentDataPath { get; } = Path.Combine(Path.GetTempPath(), "ZombiesWar");
    }
}
