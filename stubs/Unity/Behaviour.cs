// Stand-in for Unity's UnityEngine.Behaviour (engine not available here).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        /// <summary>Enabling runs OnEnable and disabling OnDisable, when the object is active.</summary>
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                OnEnabledChanged();
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy && mb.Awoken)
                {
                    mb.Call(value ? "OnEnable" : "OnDisable");
                }
            }
        }

        internal virtual void OnEnabledChanged()
        {
        }

        public bool isActiveAndEnabled => m_Enabled && gameObject != null && gameObject.activeInHierarchy;
    }
}
