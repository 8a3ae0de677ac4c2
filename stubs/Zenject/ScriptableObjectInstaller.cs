// Stand-in for Zenject's Zenject.ScriptableObjectInstaller (package not available here).
using UnityEngine;

namespace Zenject
{
    /// <summary>Asset installer: the container injects Container, then calls InstallBindings.</summary>
    public class ScriptableObjectInstaller : ScriptableObject
    {
        [Inject] private DiContainer _container;

        protected DiContainer Container => _container;

        public virtual void InstallBindings()
        {
        }
    }

    public class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller
        where TDerived : ScriptableObjectInstaller<TDerived>
    {
    }
}
