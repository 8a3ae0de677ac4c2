// Stand-in for Unity's UnityEngine.CanvasGroup (engine not available here).
namespace UnityEngine
{
    /// <summary>
    /// Unity's blocksRaycasts and ignoreParentGroups are absent here.
    /// </summary>
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;

        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
    }
}
