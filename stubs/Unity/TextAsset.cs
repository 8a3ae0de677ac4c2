// Stand-in for Unity's UnityEngine.TextAsset (engine not available here).
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; }
    }
}
