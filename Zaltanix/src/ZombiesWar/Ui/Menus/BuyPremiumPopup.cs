/*
 * Popup that shows an amount of a premium resource over a dark backdrop and sends the player to
 * the shop. SetResources fills the amount and description text, and the backdrop is shown and
 * hidden together with the popup. The buy button opens the shop menu on tab 1 and then hides this
 * popup.
 */
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Core.Game.Utils.Pools;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.ZombiesWar.Utils.Localization;
using zaltanix.ui;
using DG.Tweening;
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    public class BuyPremiumPopup : PopupMenu
    {
        [SerializeField] private UIElement _darkBackground;
        [SerializeField] private TextMeshProUGUI _descriptionLabel;
        [SerializeField] private Image _resourceIcon;
        [SerializeField] private TextMeshProUGUI _resourceLabel;
        [SerializeField] private Button _buyButton;

        [Inject] private ZombiesWarMenuProvider _menuProvider;

        private System.Action _cancelCallback;

        public void SetResources(string resourceId, int resourceQuantity)
        {
            _resourceLabel.text = resourceQuantity.ToDotSeparated();
            _descriptionLabel.text =
                LocalizationSystem.Localize("UI_BUY_PREMIUM_POPUP_DESCRIPTION_" + "gems",
                    LocalizationSystem.ECategory.UI);
        }

        public void SetCancelCallback(System.Action cancelCallback)
        {
            _cancelCallback = cancelCallback;
        }

        protected override void DoInitialize()
        {
            base.DoInitialize();
        }

        protected override void DoShow()
        {
            base.DoShow();
            _darkBackground.Show(false);
        }

        protected override void DoHide()
        {
            base.DoHide();
            _darkBackground.Hide(false);
        }

        public void OnBuyButtonClick()
        {
            // The as-cast gives null unless MenuType.ShopMenu resolves to a ShopMenu, and
            // SetCurrentTab needs that object.
            var shopMenu = _menuProvider.TransitionTo(ZombiesWarMenuProvider.MenuType.ShopMenu, true) as ShopMenu;
            shopMenu.SetCurrentTab(1);
            Hide();
        }
    }
}
