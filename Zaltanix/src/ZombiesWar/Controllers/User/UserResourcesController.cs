using System;
using zaltanix.buildings;
using zaltanix.corebase.user;
using Zaltanix.ZombiesWar.Ui;
using Zaltanix.ZombiesWar.Ui.Menus;
using Zenject;

namespace Zaltanix.ZombiesWar.Controllers.User
{
    /// <summary>Checks the player can pay before an action and offers to buy what is missing.</summary>
    public class UserResourcesController
    {
        [Inject] private UserController _userController;
        [Inject] private ZombiesWarMenuProvider _menuProvider;
        [Inject] private BuildingsController _buildingsController;

        /// <summary>
        /// Runs onEnough when the player has quantity of resourceId. Otherwise the missing amount is
        /// offered: gems through the premium popup, other resources through the buy popup, whose
        /// buy opens the shop.
        /// </summary>
        public void CheckResource(string resourceId, int quantity, Action onEnough)
        {
            int missing = quantity - _userController.GetResourceAmount(resourceId);
            if (missing <= 0)
            {
                onEnough();
            }
            else if (resourceId == "gems")
            {
                var popup = _menuProvider.GetMenuNow<BuyPremiumPopup>("BuyPremiumPopup");
                popup.SetResources(resourceId, missing);
                _menuProvider.ShowPopup(popup);
            }
            else
            {
                var popup = _menuProvider.GetMenuNow<BuyResourcesPopup>("BuyResourcesPopup");
                popup.SetResources(resourceId, missing);
                popup.SetPrice("gems", _buildingsController.resources.CalculateConversionToPremium(resourceId, missing));
                popup.SetBuyCallback(() =>
                    ((ShopMenu)_menuProvider.TransitionTo(ZombiesWarMenuProvider.MenuType.ShopMenu, true)).SetCurrentTab(0));
                _menuProvider.ShowPopup(popup);
            }
        }
    }
}
