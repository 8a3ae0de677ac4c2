/*
 * Sets up one chapter entry from its index, lock state and toggle group. Turning the toggle on, or
 * calling Select directly, marks it on and passes the index to the start callback and then to the
 * end callback.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.ZombiesWar.Utils.Localization;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    /// <summary>A chapter toggle of the chapter list; locked chapters cannot be picked.</summary>
    public class ChapterWidget : MonoBehaviour
    {
        [SerializeField] private Toggle _toggle;
        [SerializeField] private TextMeshProUGUI _nameLabel;
        [SerializeField] private GameObject _lockedObject;

        private int _index;
        private Action<int> _onSelectedStart;
        private Action<int> _onSelectedEnd;

        public void Initialize(int index, string chapterId, bool locked, ToggleGroup group, Action<int> onSelectedStart, Action<int> onSelectedEnd)
        {
            _index = index;
            _onSelectedStart = onSelectedStart;
            _onSelectedEnd = onSelectedEnd;
            // The label key comes from the index, so index 2 looks up CHAPTER_2 in the
            // SinglePlayer category.
            _nameLabel.text = LocalizationSystem.Localize("CHAPTER_" + index, LocalizationSystem.ECategory.SinglePlayer);
            _lockedObject.SetActive(locked);
            _toggle.group = group;
            _toggle.interactable = !locked;
            // Clearing the listeners first lets Initialize run again on the same widget without
            // stacking callbacks.
            _toggle.onValueChanged.RemoveAllListeners();
            _toggle.onValueChanged.AddListener(isOn =>
            {
                if (isOn)
                {
                    Select();
                }
            });
        }

        public void Select()
        {
            // Setting the toggle without notify keeps this call from firing the listener, which
            // would call Select again.
            _toggle.SetIsOnWithoutNotify(true);
            _onSelectedStart(_index);
            _onSelectedEnd(_index);
        }
    }
}
