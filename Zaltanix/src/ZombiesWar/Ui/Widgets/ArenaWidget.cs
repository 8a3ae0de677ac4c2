/*
 * One arena page: it localizes the arena id into the name label and shows, hides or locks the card
 * group, fading it in over 0.2 seconds unless told to appear at once.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using Zaltanix.Core.Game.Arenas;
using Zaltanix.ZombiesWar.Utils.Localization;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    /// <summary>An arena page of the arena menu: its name and the cards it unlocks.</summary>
    public class ArenaWidget : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _nameLabel;
        [SerializeField] private CanvasGroup _cards;

        public void Setup(ArenaStaticModel arena)
        {
            _nameLabel.text = LocalizationSystem.Localize(arena.id, LocalizationSystem.ECategory.UI);
        }

        /// <summary>instant false fades the cards in.</summary>
        public void ShowCards(bool instant)
        {
            _cards.gameObject.SetActive(true);
            // Alpha starts at 0 so the tween runs from invisible to fully visible.
            _cards.alpha = instant ? 1 : 0;
            if (!instant)
            {
                _cards.DOFade(1, 0.2f);
            }
        }

        public void HideCards()
        {
            _cards.gameObject.SetActive(false);
        }

        public void SetCardsInteractive(bool interactive)
        {
            // Only toggles input; visibility stays as it was set.
            _cards.interactable = interactive;
        }
    }
}
