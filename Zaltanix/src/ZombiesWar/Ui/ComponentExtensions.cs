/*
 * Lets any component reach its RectTransform; null when it has none.
 */
using UnityEngine;

namespace Zaltanix.ZombiesWar.Ui
{
    public static class ComponentExtensions
    {
        public static RectTransform rectTransform(this Component component)
        {
            return component.GetComponent<RectTransform>();
        }
    }
}
