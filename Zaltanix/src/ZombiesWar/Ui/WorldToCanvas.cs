using UnityEngine;

namespace Zaltanix.ZombiesWar.Ui
{
    public static class WorldToCanvas
    {
        /// <summary>
        /// Where a world point seen by the camera falls on the canvas, as an anchored position
        /// from the canvas centre.
        /// </summary>
        public static Vector2 WorldToCanvasPosition(RectTransform canvas, Camera camera, Vector3 worldPosition)
        {
            Vector3 viewport = camera.WorldToViewportPoint(worldPosition);
            return new Vector2((viewport.x - 0.5f) * canvas.sizeDelta.x, (viewport.y - 0.5f) * canvas.sizeDelta.y);
        }
    }
}
