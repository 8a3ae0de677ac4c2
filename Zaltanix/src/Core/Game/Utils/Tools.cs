using UnityEngine;

namespace Zaltanix.Core.Game.Utils
{
    public static class Tools
    {
        /// <summary>
        /// Copies the prefab and returns its component T (null if it has none).
        /// </summary>
        public static T Instantiate<T>(GameObject prefab) where T : Component
        {
            return Object.Instantiate(prefab).GetComponent<T>();
        }
    }
}
