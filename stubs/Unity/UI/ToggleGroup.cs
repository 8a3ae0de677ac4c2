// Stand-in for Unity's UnityEngine.UI.ToggleGroup (engine not available here).
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Its toggles are the active toggles whose group it is.</summary>
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;

        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }

        private Toggle[] Toggles => FindObjectsOfType<Toggle>().Where(t => t.group == this && t.isActiveAndEnabled).ToArray();

        public bool AnyTogglesOn() => Toggles.Any(t => t.isOn);

        internal void NotifyToggleOn(Toggle toggle, bool notify)
        {
            foreach (var other in Toggles.Where(t => t != toggle))
            {
                if (notify) other.isOn = false;
                else other.SetIsOnWithoutNotify(false);
            }
        }
    }
}
