using TMPro;
using UnityEngine;
using Zaltanix.ZombiesWar.Characters;
using UnityEngine.UI;
using Zaltanix.ZombiesWar.Utils.Localization;

namespace Zaltanix.ZombiesWar.Ui.Views
{
    /// <summary>A character's card: portrait, name and rarity colour.</summary>
    public class CardView : MonoBehaviour
    {
        [SerializeField] private Image _portrait;
        [SerializeField] private Image _frame;
        [SerializeField] private TextMeshProUGUI _nameLabel;

        public void UpdateView(ZombiesWarCharacterStaticModel character)
        {
            _nameLabel.text = LocalizationSystem.Localize("CH_" + character.id, LocalizationSystem.ECategory.Characters);
            _frame.color = ZombiesWarCharacterModel.GetRarityColor(character.Rarity);
        }

        /// <summary>The colour material for owned characters, the grey one for the others.</summary>
        public void SetCardMaterial(Material material)
        {
            _portrait.material = material;
        }
    }
}
