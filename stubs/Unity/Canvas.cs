// Stand-in for Unity's UnityEngine.Canvas (engine not available here): the UI root, not drawn.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
    }
}
