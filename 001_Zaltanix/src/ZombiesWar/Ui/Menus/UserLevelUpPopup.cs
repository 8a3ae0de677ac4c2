using zaltanix.ui;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>Celebrates a new player level.</summary>
    public class UserLevelUpPopup : PopupMenu
    {
    }
}
