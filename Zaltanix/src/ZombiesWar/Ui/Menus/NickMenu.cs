namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>Asks the player for a nick; the caller decides what follows through OnHide.</summary>
    public class NickMenu : ZombiesWarBasicMenu
    {
    }
}
