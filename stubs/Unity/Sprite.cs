// Stand-in for Unity's UnityEngine.Sprite (engine not available here): an image asset known by name.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Sprite() { }
    }
}
