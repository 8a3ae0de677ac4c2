using UnityEngine;

namespace Zaltanix.Core.Game.Server.Engine {
    /// <summary>
    /// Debug options of the engine that sends the server calls.
    /// </summary>
    [CreateAssetMenu(fileName = "WebCallJsonEngineSettings", menuName = "Settings/Web Call Json Engine")]
    public class WebCallJsonEngineSettings : ScriptableObject {
        public float timeoutSeconds = 10f;
        public bool logCalls;
    }
}
