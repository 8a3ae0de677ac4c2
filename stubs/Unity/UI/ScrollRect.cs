// Stand-in for Unity's UnityEngine.UI.ScrollRect (engine not available here): the scroll position.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private Vector2 m_NormalizedPosition;

        public float horizontalNormalizedPosition { get => m_NormalizedPosition.x; set => m_NormalizedPosition.x = Mathf.Clamp01(value); }
        public float verticalNormalizedPosition { get => m_NormalizedPosition.y; set => m_NormalizedPosition.y = Mathf.Clamp01(value); }
    }
}
