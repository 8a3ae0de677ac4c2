// Stand-in for Behavior Designer's BehaviorDesigner.Runtime.BehaviorManager (package not available here).
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    /// <summary>Runs the trees; created on first use like Behavior Designer's own manager.</summary>
    public class BehaviorManager : MonoBehaviour
    {
        private static BehaviorManager _instance;

        public static BehaviorManager instance =>
            _instance != null ? _instance : _instance = new GameObject("Behavior Manager").AddComponent<BehaviorManager>();

        /// <summary>One manual tick of an enabled tree; the trees have no tasks here, so nothing runs.</summary>
        public void Tick(BehaviorTree behavior)
        {
        }
    }
}
