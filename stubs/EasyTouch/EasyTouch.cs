// Stand-in for EasyTouch's HedgehogTeam.EasyTouch.EasyTouch (package not available here).
namespace HedgehogTeam.EasyTouch
{
    /// <summary>Touch gesture events; there is no touch input here, so no gesture is raised.</summary>
    public class EasyTouch
    {
        public delegate void SwipeStartHandler(Gesture gesture);

        public enum SwipeDirection
        {
            Left,
            Right
        }

        public static event SwipeStartHandler On_SwipeStart;

        /// <summary>When true, touches over UI elements are not reported as gestures.</summary>
        public static void SetUICompatibily(bool value)
        {
        }
    }
}
