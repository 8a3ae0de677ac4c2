/*
 * Confirmation popup for buying a resource. SetResources fills the icon, the coloured amount and
 * the localized description, SetPrice fills the cost widget, and the caller registers buy and
 * cancel callbacks. DoHide clears the buy callback, then runs the cancel callback and clears it
 * too, so a plain close counts as a cancel. The buy button clears the cancel callback before
 * hiding and runs the buy callback afterwards.
 */
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.ZombiesWar.Utils.Localization;
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using zaltanix.corebase.user;
using zaltanix.ui;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.ZombiesWar.Model;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    public class BuyResourcesPopup : PopupMenu
    {
        [SerializeField] private UIElement _darkBackground;
        [SerializeField] private TextMeshProUGUI _descriptionLabel;
        [SerializeField] private Image _resourceIcon;
        [SerializeField] private TextMeshProUGUI _resourceLabel;
        [SerializeField] private ResourceLabelWidget _priceLabel;

        [Inject] private IColorLibrary _colorLibrary;
        private System.Action _buyCallback;
        private System.Action _cancelCallback;
        [Inject] private UserController _userController;
        [Inject] private ZombiesWarMenuProvider _menuProvider;
        [Inject] private IAssetProvider _assetProvider;

        public void SetBuyCallback(System.Action buyCallback)
        {
            _buyCallback = buyCallback;
        }

        public void SetCancelCallback(System.Action cancelCallback)
        {
            _cancelCallback = cancelCallback;
        }

        public void SetResources(string resourceId, int resourceQuantity)
        {
            // The resource id is the key for the colour, the sprite name and the description
            // suffix. For "gold" the description key is UI_BUY_RESOURCES_POPUP_DESCRIPTION_gold.
            Color resourceColor = _colorLibrary.GetAssociatedColor(resourceId);
            _resourceLabel.text = resourceQuantity.ToDotSeparated();
            _resourceIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(resourceId);
            _descriptionLabel.text =
                LocalizationSystem.Localize("UI_BUY_RESOURCES_POPUP_DESCRIPTION_" + resourceId,
                    LocalizationSystem.ECategory.UI);
            _resourceLabel.color = resourceColor;
        }

        public void SetPrice(string resourceId, int resourceQuantity)
        {
            // Gems is the fallback: "gold" maps to Gold, while "gems" and any other id map to
            // Gems.
            var resource = EResource.Gems;
            if (resourceId == "gold")
            {
                resource = EResource.Gold;
            }
            else if (resourceId == "gems")
            {
                resource = EResource.Gems;
            }

            _priceLabel.Set(resourceQuantity, resource, ResourceLabelWidget.EMode.Cost);
        }

        protected override void DoShow()
        {
            base.DoShow();
            _darkBackground.Show(false);
        }

        protected override void DoHide()
        {
            base.DoHide();
            _buyCallback = null;
            // The field is cleared after the call, so a later hide does not run the same cancel
            // handler again.
            if (_cancelCallback != null)
            {
                _cancelCallback();
            }

            _cancelCallback = null;
            _darkBackground.Hide(false);
        }

        public void OnBuyButtonClick()
        {
            // The callback is copied before Hide because DoHide nulls _buyCallback. Clearing
            // _cancelCallback first stops DoHide from reporting a cancel for a purchase.
            var buyAction = _buyCallback;
            _cancelCallback = null;
            Hide();
            if (buyAction != null)
            {
                buyAction.Invoke();
            }
        }
    }
}
