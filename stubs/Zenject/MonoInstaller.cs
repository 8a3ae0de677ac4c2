// Stand-in for Zenject's Zenject.MonoInstaller (package not available here).
using UnityEngine;

namespace Zenject
{
    /// <summary>Scene installer: the container injects Container, then calls InstallBindings.</summary>
    public class MonoInstaller : MonoBehaviour
    {
        [Inject] private DiContainer _container;

        protected DiContainer Container => _container;

        public virtual void InstallBindings()
        {
        }
    }

    public class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived>
    {
    }
}
