// Stand-in for Zenject's Zenject.Factory<TValue> (package not available here).
using System;

namespace Zenject
{
    /// <summary>Creates TValue (or the type given by BindFactory(...).To) through the container.</summary>
    public class Factory<TValue>
    {
        [Inject] private DiContainer _container;

        internal Type ConcreteType = typeof(TValue);

        public virtual TValue Create() => (TValue)_container.Instantiate(ConcreteType);
    }
}
