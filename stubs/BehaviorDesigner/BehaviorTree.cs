// Stand-in for Behavior Designer's BehaviorDesigner.Runtime.BehaviorTree (package not available here).
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    /// <summary>The tree component; its task graph is an editor asset that doesn't exist here.</summary>
    public class BehaviorTree : MonoBehaviour
    {
    }
}
