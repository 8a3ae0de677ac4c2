using zaltanix.ui;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>The current sale offer.</summary>
    public class OfferPopup : PopupMenu
    {
    }
}
