// Stand-in for Unity's UnityEngine.UI.Slider (engine not available here).
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [SerializeField] private float m_Value;

        /// <summary>Clamped to the default range, 0..1.</summary>
        public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
    }
}
