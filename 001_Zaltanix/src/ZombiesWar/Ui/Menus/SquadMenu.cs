namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>The player's characters and deck.</summary>
    public class SquadMenu : ZombiesWarBasicMenu
    {
    }
}
