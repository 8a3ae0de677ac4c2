/*
 * Installer asset that binds its inspector-set web call engine settings and assertion system
 * settings into the container as instances, so classes resolved from that container can inject
 * them.
 */
using UnityEngine;
using Zaltanix.Frameworks.Assertion.Systems;
using Zaltanix.Core.Game.Server.Engine;
using Zenject;

namespace Zaltanix.Core.Game
{
    [CreateAssetMenu(fileName = "DebugSettings", menuName = "Installers/Debug Settings")]
    public class DebugSettings : ScriptableObjectInstaller
    {
        public WebCallJsonEngineSettings WebCallEngineSettings;
        public AssertionSystemSettings AssertionSystem;

        public override void InstallBindings()
        {
            Container.BindInstance(WebCallEngineSettings);
            Container.BindInstance(AssertionSystem);
        }
    }
}
