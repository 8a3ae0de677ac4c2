// Stand-in for Unity's UnityEngine.Collider and its box and capsule shapes (engine not available here).
namespace UnityEngine
{
    public class Collider : Component
    {
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public sealed class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
    }
}
