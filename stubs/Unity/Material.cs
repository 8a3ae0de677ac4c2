// Stand-in for Unity's UnityEngine.Material (engine not available here): named, with float properties.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public Material(Material source)
        {
            name = source.name;
            foreach (var pair in source._floats) _floats[pair.Key] = pair.Value;
        }

        private Material() { }

        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out var value) ? value : 0f;
    }
}
