/*
 * Settings asset installer that binds the serialized FunnelSettings and one FunnelSystem, shared
 * by IFunnelSystem and FunnelSystem. The system's constructor also needs a UserModel bound under
 * the id "localplayer".
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.Core.Game.Funnel
{
    [CreateAssetMenu(fileName = "FunnelSettingsInstaller", menuName = "Installers/FunnelSettingsInstaller")]
    public class FunnelSystemInstaller : ScriptableObjectInstaller<FunnelSystemInstaller>
    {
        [SerializeField]
        private FunnelSettings _settings;

        public override void InstallBindings()
        {
            Container.BindInstance(_settings).AsSingle();
            Container.BindAllInterfacesAndSelf<FunnelSystem>().To<FunnelSystem>().AsSingle();
        }
    }
}
