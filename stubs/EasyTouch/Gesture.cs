// Stand-in for EasyTouch's HedgehogTeam.EasyTouch.Gesture (package not available here).
namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public EasyTouch.SwipeDirection swipe;
    }
}
