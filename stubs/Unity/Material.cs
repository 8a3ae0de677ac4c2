// Stand-in for Unity's UnityEngine.Material (engine not available here): named; nothing is drawn,
// so its float properties are not kept.
namespace UnityEngine
{
    public class Material : Object
    {
        public Material(Material source)
        {
            name = source.name;
        }

        private Material() { }

        public void SetFloat(string name, float value) { }
    }
}
