/*
 * Shows the panel and labels it with the localized id of the first quest key the warehouse
 * resolves. When no key resolves, the label is cleared.
 */
using TMPro;
using UnityEngine;
using Zaltanix.ZombiesWar.Utils.Localization;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    /// <summary>The main menu's mission panel: the player's current quest and its progress.</summary>
    public class MissionWidget : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _missionLabel;

        [Inject(Id = "localplayer")] private Base.ZombiesWarGameDynamicModel _gameDynamicModel;

        public void Refresh()
        {
            gameObject.SetActive(true);
            // Keys with no warehouse entry are skipped, and the first match returns at once.
            foreach (var key in _gameDynamicModel.Quests)
            {
                var quest = _gameDynamicModel.QuestsWarehouse.Find(key);
                if (quest != null)
                {
                    _missionLabel.text = LocalizationSystem.Localize(quest.Id, LocalizationSystem.ECategory.UI);
                    return;
                }
            }

            _missionLabel.text = string.Empty;
        }

        public void DoHide()
        {
            gameObject.SetActive(false);
        }
    }
}
