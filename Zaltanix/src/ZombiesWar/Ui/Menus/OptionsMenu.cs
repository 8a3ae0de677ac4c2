namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>Game options, opened from the main bar.</summary>
    public class OptionsMenu : ZombiesWarBasicMenu
    {
    }
}
