/*
 * Sets up one level toggle of a chapter list: a numbered localized name, a lock overlay, an
 * optional offer with its remaining time, and a selection callback that receives the widget's
 * index.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.ZombiesWar.Utils.Localization;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    /// <summary>A level toggle of the level list, with its lock and its time-limited offer.</summary>
    public class ChapterLevelWidget : MonoBehaviour
    {
        [SerializeField] private Toggle _toggle;
        [SerializeField] private TextMeshProUGUI _nameLabel;
        [SerializeField] private GameObject _lockedObject;
        [SerializeField] private GameObject _offerObject;
        [SerializeField] private TextMeshProUGUI _offerLabel;

        private int _index;
        private Action<int> _onSelected;

        public void Setup(int index, string levelId, ToggleGroup group, bool unlocked, Action<int> onSelected, bool hasOffer, string offerResource, DateTime offerEndTime)
        {
            _index = index;
            _onSelected = onSelected;
            _nameLabel.text = index + ". " + LocalizationSystem.Localize(levelId, LocalizationSystem.ECategory.SinglePlayer);
            _lockedObject.SetActive(!unlocked);
            _offerObject.SetActive(hasOffer);
            if (hasOffer)
            {
                // Remaining time shows as hours and minutes; TimeSpan's hh drops whole days, so 26
                // hours left reads "02:00".
                _offerLabel.text = LocalizationSystem.Localize(offerResource, LocalizationSystem.ECategory.UI) + " "
                    + (offerEndTime - DateTime.Now).ToString(@"hh\:mm");
            }

            _toggle.group = group;
            _toggle.interactable = unlocked;
            // Clearing listeners first keeps a reused widget from calling earlier callbacks.
            _toggle.onValueChanged.RemoveAllListeners();
            _toggle.onValueChanged.AddListener(isOn =>
            {
                // Only turning on selects; being switched off by the group does nothing.
                if (isOn)
                {
                    Select();
                }
            });
        }

        public void Select()
        {
            // Setting the toggle without notifying avoids re-entering this method through the
            // listener.
            _toggle.SetIsOnWithoutNotify(true);
            _onSelected(_index);
        }
    }
}
