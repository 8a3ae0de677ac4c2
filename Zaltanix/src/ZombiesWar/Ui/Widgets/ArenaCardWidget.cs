using UnityEngine;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Ui.Views;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    /// <summary>A character card in a list (arena rewards, locked survivors).</summary>
    public class ArenaCardWidget : MonoBehaviour
    {
        [SerializeField] private CardView _cardView;

        public void Setup(ZombiesWarCharacterStaticModel character)
        {
            _cardView.UpdateView(character);
        }
    }
}
