using UnityEngine;

namespace Zaltanix.Frameworks.Assertion.Systems {
    /// <summary>
    /// Settings asset of the assertion system, bound by DebugSettings; the game reads no option from it.
    /// </summary>
    [CreateAssetMenu(fileName = "AssertionSystemSettings", menuName = "Settings/Assertion System")]
    public class AssertionSystemSettings : ScriptableObject {
    }
}
