// Stand-in for Unity's UnityEngine.UI.Toggle (engine not available here).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private ToggleGroup m_Group;
        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged => m_OnValueChanged;

        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                m_Group = value;
                if (m_IsOn && m_Group != null && isActiveAndEnabled) m_Group.NotifyToggleOn(this, true);
            }
        }

        /// <summary>Setting notifies the listeners; turning on turns the group's other toggles off.</summary>
        public bool isOn { get => m_IsOn; set => Set(value, true); }

        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        private void Set(bool value, bool notify)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            // In a group one toggle stays on unless the group allows none.
            if (m_Group != null && m_Group.isActiveAndEnabled && isActiveAndEnabled && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
            {
                m_IsOn = true;
                m_Group.NotifyToggleOn(this, notify);
            }
            if (notify) m_OnValueChanged.Invoke(m_IsOn);
        }
    }
}
