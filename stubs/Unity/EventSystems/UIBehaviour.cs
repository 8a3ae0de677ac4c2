// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour (engine not available here): the base
// of the UI components, which live on RectTransforms.
namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(RectTransform))]
    public class UIBehaviour : MonoBehaviour
    {
    }
}
