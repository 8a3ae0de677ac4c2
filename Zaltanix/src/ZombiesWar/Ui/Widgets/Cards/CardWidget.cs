using UnityEngine;
using UnityEngine.UI;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Controllers.Battle;

namespace Zaltanix.ZombiesWar.Ui.Widgets.Cards
{
    /// <summary>
    /// One slot of the hand. Dropping it on the battlefield (Play) deploys its card there.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class CardWidget : MonoBehaviour
    {
        public class CardPlayedEvent : IMessageBusEvent
        {
            public ZombiesWarCharacterStaticModel Card { get; private set; }
            public Vector3 Position { get; private set; }

            public CardPlayedEvent(ZombiesWarCharacterStaticModel card, Vector3 position)
            {
                Card = card;
                Position = position;
            }
        }

        [SerializeField]
        private Text _costLabel;
        [SerializeField]
        private GameObject _lockIcon;

        private DeckController _deck;

        public ZombiesWarCharacterStaticModel Card { get; private set; }

        public bool IsLocked { get; private set; }

        public CanvasGroup CanvasGroup => GetComponent<CanvasGroup>();

        public void Bind(DeckController deck, ZombiesWarCharacterStaticModel card)
        {
            _deck = deck;
            Card = card;
            if (_costLabel != null)
            {
                _costLabel.text = card == null ? string.Empty : card.WaterCost.ToString();
            }
        }

        /// <summary>
        /// A dimmed lock also fades the card, so the player sees it cannot be played.
        /// </summary>
        public void SetLocked(bool locked, bool dim)
        {
            IsLocked = locked;
            if (_lockIcon != null)
            {
                _lockIcon.SetActive(locked);
            }
            CanvasGroup.alpha = locked && dim ? 0.5f : 1f;
        }

        /// <summary>
        /// Cards the player cannot afford or play stay in the hand but take no input.
        /// </summary>
        public void Refresh(bool affordable)
        {
            CanvasGroup.interactable = Card != null && affordable && !IsLocked;
        }

        public bool Play(Vector3 position)
        {
            return _deck != null && _deck.PlayCard(this, position);
        }
    }
}
