using TMPro;
using UnityEngine;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Utils.Localization;

namespace Zaltanix.ZombiesWar.Ui.Views
{
    /// <summary>A stat line of the character info: name, value and the gain at the next level.</summary>
    public class LevelUpStatWidget : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _nameLabel;
        [SerializeField] private TextMeshProUGUI _valueLabel;
        [SerializeField] private TextMeshProUGUI _deltaLabel;

        public void InitValues(EStat stat, ECardType characterType, float value, float delta)
        {
            _nameLabel.text = LocalizationSystem.Localize("STAT_" + stat.ToString().ToUpper(), LocalizationSystem.ECategory.UI);
            _valueLabel.text = value.ToString();
            _deltaLabel.text = delta > 0 ? "+" + delta : string.Empty;
        }
    }
}
