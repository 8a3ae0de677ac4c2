/*
 * Squad menu; everything it does comes from ZombiesWarBasicMenu.
 */
namespace Zaltanix.ZombiesWar.Ui.Menus
{
    public class SquadMenu : ZombiesWarBasicMenu
    {
    }
}
