// Stand-in for Unity's UnityEngine.UI.Slider (engine not available here).
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;

        public float minValue { get => m_MinValue; set { m_MinValue = value; this.value = m_Value; } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; this.value = m_Value; } }

        /// <summary>Clamped to minValue..maxValue.</summary>
        public float value { get => m_Value; set => m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue); }
    }
}
