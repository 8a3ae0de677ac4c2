/*
 * Popup with no behaviour of its own beyond PopupMenu.
 */
using zaltanix.ui;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    public class OfferPopup : PopupMenu
    {
    }
}
