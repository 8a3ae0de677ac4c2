// Stand-in for Zenject's binder chain (Zenject.ConcreteIdBinderGeneric etc.; package not available here).
using System.Collections.Generic;

namespace Zenject
{
    /// <summary>Binding options; the order of the calls does not matter.</summary>
    public class ConcreteIdBinder
    {
        private readonly List<DiContainer.Binding> _bindings;
        private readonly DiContainer.Provider _provider;

        internal ConcreteIdBinder(List<DiContainer.Binding> bindings, DiContainer.Provider provider)
        {
            _bindings = bindings;
            _provider = provider;
        }

        /// <summary>
        /// Unlike Zenject, which requires TConcrete to derive from the contract, any type is
        /// accepted here.
        /// </summary>
        public ConcreteIdBinder To<TConcrete>()
        {
            _provider.Concrete = typeof(TConcrete);
            return this;
        }

        public ConcreteIdBinder FromInstance(object instance)
        {
            _provider.Instance = instance;
            _provider.HasInstance = true;
            return this;
        }

        public ConcreteIdBinder AsSingle()
        {
            _provider.Single = true;
            return this;
        }

        public ConcreteIdBinder AsTransient()
        {
            _provider.Single = false;
            return this;
        }

        public ConcreteIdBinder WithId(object id)
        {
            _bindings.ForEach(b => b.Id = id);
            return this;
        }
    }

    public class FactoryBinder<TValue>
    {
        internal System.Type Concrete = typeof(TValue);

        public FactoryBinder<TValue> To<TConcrete>() where TConcrete : TValue
        {
            Concrete = typeof(TConcrete);
            return this;
        }
    }
}
