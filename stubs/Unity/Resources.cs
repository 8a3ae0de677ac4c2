// Stand-in for Unity's UnityEngine.Resources (engine not available here).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Loads from the registered assets, else from Resources/&lt;path&gt;.json beside the program (as a
    /// TextAsset); any other asset that is not there (a prefab, Sprite, Material...) loads blank, named
    /// after its path; missing text or components load null.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> Registered = new Dictionary<string, Object>();

        /// <summary>Puts an asset (e.g. a prefab built by a test or the example) at a Resources path.</summary>
        public static void Register(string path, Object asset) => Registered[path] = asset;

        internal static void Clear() => Registered.Clear();

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        private static Object Load(string path, Type type)
        {
            if (Registered.TryGetValue(path, out var asset) && type.IsInstanceOfType(asset)) return asset;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (type.IsAssignableFrom(typeof(TextAsset)) && File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            if (type == typeof(TextAsset) || typeof(Component).IsAssignableFrom(type)) return null;
            if (type == typeof(Object) || type == typeof(GameObject))
            {
                var prefab = new GameObject(Path.GetFileName(path));
                prefab.SetActive(false);
                Registered[path] = prefab;
                return prefab;
            }
            var blank = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
            blank.name = Path.GetFileName(path);
            return blank;
        }
    }
}
