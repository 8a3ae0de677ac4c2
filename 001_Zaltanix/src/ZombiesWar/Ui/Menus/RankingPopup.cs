using zaltanix.ui;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>The arena ranking.</summary>
    public class RankingPopup : PopupMenu
    {
    }
}
