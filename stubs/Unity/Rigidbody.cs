// Stand-in for Unity's UnityEngine.Rigidbody (engine not available here): no physics step.
namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
        public Vector3 position { get => transform.position; set => transform.position = value; }
    }
}
