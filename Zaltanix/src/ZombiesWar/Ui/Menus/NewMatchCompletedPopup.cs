using zaltanix.ui;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>Tells the player a match finished while away.</summary>
    public class NewMatchCompletedPopup : PopupMenu
    {
    }
}
