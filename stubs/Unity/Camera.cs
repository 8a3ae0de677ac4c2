// Stand-in for Unity's UnityEngine.Camera (engine not available here): a perspective camera
// on a 1920x1080 screen, nothing rendered.
using System;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private const float Width = 1920f, Height = 1080f;

        [SerializeField] private float m_FieldOfView = 60f;

        /// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        /// <summary>0..1 across the screen from the bottom left; z is the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = local.z * (float)Math.Tan(m_FieldOfView * Math.PI / 360.0);
            if (h == 0f) return new Vector3(0.5f, 0.5f, 0f);
            return new Vector3((local.x / (h * Width / Height) + 1f) / 2, (local.y / h + 1f) / 2, local.z);
        }

        /// <summary>Pixels from the bottom left; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Width, v.y * Height, v.z);
        }
    }
}
