/*
 * Popup whose only setup is the levelled character's localized name.
 */
using TMPro;
using UnityEngine;
using zaltanix.ui;
using Zaltanix.ZombiesWar.Utils.Localization;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>Shown after a character levels up.</summary>
    public class LevelUpPopup : PopupMenu
    {
        [SerializeField] private TextMeshProUGUI _nameLabel;

        public void Init(string characterId)
        {
            // The key is "CH_" plus the character id, as CardView also uses.
            _nameLabel.text = LocalizationSystem.Localize("CH_" + characterId, LocalizationSystem.ECategory.Characters);
        }
    }
}
