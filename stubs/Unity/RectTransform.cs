// Stand-in for Unity's UnityEngine.RectTransform (engine not available here).
namespace UnityEngine
{
    /// <summary>Anchors and pivot are taken as centred, so the anchored position is the local x, y.</summary>
    public sealed class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        internal RectTransform() { }

        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}
