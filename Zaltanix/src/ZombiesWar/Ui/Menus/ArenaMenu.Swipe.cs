using HedgehogTeam.EasyTouch;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    public partial class ArenaMenu
    {
        /// <summary>A swipe to the left shows the next arena, to the right the previous one.</summary>
        private void HandleOn_SwipeStart(Gesture gesture)
        {
            if (gesture.swipe == EasyTouch.SwipeDirection.Left)
            {
                OnRightButtonClick();
            }
            else if (gesture.swipe == EasyTouch.SwipeDirection.Right)
            {
                OnLeftButtonClick();
            }
        }
    }
}
