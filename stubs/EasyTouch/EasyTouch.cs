// Stand-in for EasyTouch's HedgehogTeam.EasyTouch.EasyTouch (package not available here).
namespace HedgehogTeam.EasyTouch
{
    /// <summary>Touch gesture events. There is no touch input here: RaiseSwipeStart stands in for it.</summary>
    public class EasyTouch
    {
        public delegate void SwipeStartHandler(Gesture gesture);

        public enum SwipeDirection
        {
            None,
            Left,
            Right,
            Up,
            Down
        }

        public static event SwipeStartHandler On_SwipeStart;

        /// <summary>When true, touches over UI elements are not reported as gestures.</summary>
        public static void SetUICompatibily(bool value)
        {
            _uiCompatibility = value;
        }

        /// <summary>A swipe starting on the screen, as the touch input would report it.</summary>
        public static void RaiseSwipeStart(Gesture gesture)
        {
            On_SwipeStart?.Invoke(gesture);
        }

        private static bool _uiCompatibility = true;
    }
}
