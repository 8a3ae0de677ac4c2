/*
 * Lists the moments a TutorialMessageEvent can report, from menus being shown to chest and gacha
 * steps; values run from zero in declaration order.
 */
namespace zaltanix.tutorial
{
    /// <summary>What a TutorialMessageEvent reports.</summary>
    public enum MESSAGE_EVENTS
    {
        MAIN_MENU_SHOWED,
        SQUAD_MENU_SHOWED,
        FIRST_ARENA_MENU_OPENED,
        FIRST_SEARCH_STARTED,
        VIEW_UPGRADE_OPENED,
        CHARACTER_LEVEL_UP,
        CLICK_ON_CHEST,
        CLAIM_AVAILABLE_CHEST,
        OPEN_CHEST,
        OPEN_ISOMETRIC_GACHA,
        ON_PRIZE_REVEALED,
        CLOSE_CHOOSE_NO
    }
}
