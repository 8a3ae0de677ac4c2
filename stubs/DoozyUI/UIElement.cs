// Stand-in for DoozyUI's DoozyUI.UIElement (package not available here).
using UnityEngine;

namespace DoozyUI
{
    /// <summary>A UI panel shown and hidden as a whole; instantAction skips the animations (there are none here).</summary>
    public class UIElement : MonoBehaviour
    {
        public void Show(bool instantAction)
        {
            gameObject.SetActive(true);
        }

        public void Hide(bool instantAction)
        {
            gameObject.SetActive(false);
        }
    }
}
