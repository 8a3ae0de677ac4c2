// Stand-in for Unity's UnityEngine.UI.Graphic (engine not available here): what a UI element
// would draw, kept as state.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Material m_Material;

        public Color color { get => m_Color; set => m_Color = value; }
        public Material material { get => m_Material; set => m_Material = value; }
        public RectTransform rectTransform => (RectTransform)transform;
    }
}
