// Stand-in for Zenject's Zenject.DiContainer (package not available here).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Dependency container: bindings map a contract type (and optional id) to a provider that
    /// gives an instance, a new object per request (AsTransient) or one shared object per concrete
    /// type (AsSingle). Resolving fills constructors, then [Inject] fields/properties, then
    /// [Inject] methods, base classes first.
    /// </summary>
    public class DiContainer
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public |
                                             BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly Dictionary<Type, object> _singletons = new Dictionary<Type, object>();

        public DiContainer()
        {
            _bindings.Add(new Binding(typeof(DiContainer), new Provider { Instance = this, HasInstance = true }));
        }

        #region Bind
        public ConcreteIdBinder Bind<TContract>() => Bind(typeof(TContract));

        public ConcreteIdBinder Bind(params Type[] contracts)
        {
            var provider = new Provider { Concrete = contracts[0] };
            var made = contracts.Select(c => new Binding(c, provider)).ToList();
            _bindings.AddRange(made);
            return new ConcreteIdBinder(made, provider);
        }

        public ConcreteIdBinder BindInstance<TContract>(TContract instance) =>
            Bind(typeof(TContract)).FromInstance(instance);

        /// <summary>Binds T and every interface of T to one provider, e.g. a single shared instance.</summary>
        public ConcreteIdBinder BindAllInterfacesAndSelf<T>() =>
            Bind(new[] { typeof(T) }.Concat(typeof(T).GetInterfaces()).ToArray());

        /// <summary>Binds one TFactory; its Create makes TValue, or the type given to To.</summary>
        public FactoryBinder<TValue> BindFactory<TValue, TFactory>() where TFactory : Factory<TValue>
        {
            var binder = new FactoryBinder<TValue>();
            var provider = new Provider
            {
                Single = true,
                Method = c =>
                {
                    var factory = (TFactory)c.Instantiate(typeof(TFactory));
                    factory.ConcreteType = binder.Concrete;
                    return factory;
                }
            };
            _bindings.Add(new Binding(typeof(TFactory), provider));
            return binder;
        }
        #endregion

        #region Resolve
        public T Resolve<T>() => (T)Resolve(typeof(T), null, false);

        public T ResolveId<T>(object id) => (T)Resolve(typeof(T), id, false);

        private object Resolve(Type type, object id, bool optional)
        {
            var matches = _bindings.Where(b => b.Contract == type && Equals(b.Id, id)).ToList();
            if (matches.Count > 1)
            {
                throw new ZenjectException($"Found multiple matches when only one was expected for type '{type.Name}'" + IdText(id));
            }

            if (matches.Count == 0)
            {
                return optional ? null : throw new ZenjectException($"Unable to resolve '{type.Name}'" + IdText(id));
            }

            return matches[0].Provider.Get(this);
        }

        private static string IdText(object id) => id == null ? "" : $" with ID '{id}'";
        #endregion

        #region Instantiate and inject
        public T Instantiate<T>() => (T)Instantiate(typeof(T));

        /// <summary>
        /// New object with its constructor and members injected. Components get a new inactive
        /// GameObject that is activated after injection (so Awake sees the injected members).
        /// </summary>
        public object Instantiate(Type type) => Instantiate(type, null);

        private object Instantiate(Type type, Action<object> onCreated)
        {
            if (type.IsAbstract || type.IsInterface)
            {
                throw new ZenjectException($"Unable to instantiate abstract type '{type.Name}'");
            }

            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(type.Name);
                go.SetActive(false);
                var component = go.AddComponent(type);
                onCreated?.Invoke(component);
                Inject(component);
                go.SetActive(true);
                return component;
            }

            object created;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                created = ScriptableObject.CreateInstance(type);
            }
            else
            {
                var constructor = ChooseConstructor(type);
                created = constructor.Invoke(constructor.GetParameters().Select(ResolveParameter).ToArray());
            }

            onCreated?.Invoke(created);
            Inject(created);
            return created;
        }

        /// <summary>
        /// Clone of the prefab under parent with every MonoBehaviour injected before it wakes
        /// (the clone is made inactive, injected, then activated if the prefab was active).
        /// </summary>
        public GameObject InstantiatePrefab(GameObject prefab, Transform parent = null)
        {
            bool wasActive = prefab.activeSelf;
            prefab.SetActive(false);
            var clone = UnityEngine.Object.Instantiate(prefab, parent);
            prefab.SetActive(wasActive);
            InjectGameObject(clone);
            clone.SetActive(wasActive);
            return clone;
        }

        private static ConstructorInfo ChooseConstructor(Type type)
        {
            var constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var marked = constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute)));
            var publics = constructors.Where(c => c.IsPublic).ToList();
            return marked ?? (publics.Count == 1 ? publics[0] : constructors.OrderBy(c => c.GetParameters().Length).First());
        }

        /// <summary>Fills [Inject] fields and properties, then calls [Inject] methods, base class first.</summary>
        public void Inject(object target)
        {
            var chain = new List<Type>();
            for (var t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }

            foreach (var type in chain)
            {
                foreach (var field in type.GetFields(Members))
                {
                    var inject = field.GetCustomAttribute<InjectAttribute>();
                    if (inject != null && Found(field.FieldType, inject, out var value))
                    {
                        field.SetValue(target, value);
                    }
                }

                foreach (var property in type.GetProperties(Members))
                {
                    var inject = property.GetCustomAttribute<InjectAttribute>();
                    if (inject != null && Found(property.PropertyType, inject, out var value))
                    {
                        property.SetValue(target, value);
                    }
                }
            }

            foreach (var method in chain.SelectMany(t => t.GetMethods(Members)).Where(m => m.IsDefined(typeof(InjectAttribute))))
            {
                method.Invoke(target, method.GetParameters().Select(ResolveParameter).ToArray());
            }
        }

        /// <summary>Injects every MonoBehaviour on the object and its children, as a scene or prefab would be.</summary>
        public void InjectGameObject(GameObject gameObject)
        {
            foreach (var behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
            {
                Inject(behaviour);
            }
        }

        private object ResolveParameter(ParameterInfo parameter)
        {
            var inject = parameter.GetCustomAttribute<InjectAttribute>() ?? new InjectAttribute();
            return Found(parameter.ParameterType, inject, out var value) ? value
                : parameter.HasDefaultValue ? parameter.DefaultValue : null;
        }

        private bool Found(Type type, InjectAttribute inject, out object value)
        {
            value = Resolve(type, inject.Id, inject.Optional);
            return value != null || !inject.Optional;
        }
        #endregion

        internal sealed class Binding
        {
            public readonly Type Contract;
            public readonly Provider Provider;
            public object Id;

            public Binding(Type contract, Provider provider)
            {
                Contract = contract;
                Provider = provider;
            }
        }

        internal sealed class Provider
        {
            public Type Concrete;
            public object Instance;
            public bool HasInstance;
            public bool Single;
            public Func<DiContainer, object> Method;

            public object Get(DiContainer container)
            {
                if (HasInstance)
                {
                    return Instance;
                }

                if (Method != null)
                {
                    var made = Method(container);
                    if (Single)
                    {
                        Instance = made;
                        HasInstance = true;
                    }

                    return made;
                }

                if (!Single)
                {
                    return container.Instantiate(Concrete);
                }

                // One object per concrete type, shared by every AsSingle binding to it; registered
                // before its members are injected so that cycles through fields resolve.
                return container._singletons.TryGetValue(Concrete, out var single) ? single
                    : container.Instantiate(Concrete, o => container._singletons[Concrete] = o);
            }
        }
    }
}
