/*
 * Checks that the game installer binds every required dependency that types in its assembly ask
 * for through Inject attributes. The test runs InstallBindings on a fresh container, reflects over
 * each type for injected fields, properties and parameters of injected methods and constructors,
 * keeps each type with its binding id, and drops optional ones and scene components. Each
 * remaining pair is resolved through ResolveId; every failure is reported as the type name,
 * followed by "#" and the id when there is one.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Zaltanix.ZombiesWar;
using Zaltanix.ZombiesWar.Ui;
using Zenject;
using static ZombiesWar.Example.MenuPrefabs;

namespace ZombiesWar.Tests
{
    public class InstallerTests
    {
        /// <summary>
        /// DeclaredOnly reads each member only from the type that declares it; the base types are
        /// visited as their own entries in GetTypes.
        /// </summary>
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public InstallerTests() => EngineLoop.Reset();

        [Fact]
        public void TheGameInstallerResolvesEveryInjectedService()
        {
            var container = new DiContainer();
            var installer = new GameObject("Installer").AddComponent<ZombiesWarInstaller>();
            // The installer's menu provider is set before injection and binding.
            Set(installer, "_menuProvider", new GameObject("Menus").AddComponent<ZombiesWarMenuProvider>());
            container.Inject(installer);
            installer.InstallBindings();

            var wanted = typeof(ZombiesWarInstaller).Assembly.GetTypes().SelectMany(Injected)
                .Where(w => !IsSceneObject(w.Type)).Distinct().ToList();
            Assert.NotEmpty(wanted);
            var missing = wanted.Where(w => !Resolves(container, w.Type, w.Id)).Select(w => w.Type.Name + (w.Id == null ? "" : "#" + w.Id));
            Assert.Empty(missing);
        }

        private static (Type Type, object Id)[] Injected(Type type)
        {
            var fields = type.GetFields(Members).Where(f => f.IsDefined(typeof(InjectAttribute))).Select(f => (f.FieldType, (ICustomAttributeProvider)f));
            var properties = type.GetProperties(Members).Where(p => p.IsDefined(typeof(InjectAttribute))).Select(p => (p.PropertyType, (ICustomAttributeProvider)p));
            var parameters = type.GetMethods(Members).Cast<MethodBase>().Concat(type.GetConstructors(Members))
                .Where(m => m.IsDefined(typeof(InjectAttribute)))
                .SelectMany(m => m.GetParameters()).Select(p => (p.ParameterType, (ICustomAttributeProvider)p));
            // Members, and parameters of injected methods, that carry no attribute of their own
            // get a null attribute, so they are kept as required with no id; only an attribute
            // marked Optional drops a member.
            return fields.Concat(properties).Concat(parameters)
                .Select(m => (m.Item1, Attribute(m.Item2)))
                .Where(m => m.Item2 == null || !m.Item2.Optional)
                .Select(m => (m.Item1, m.Item2?.Id)).ToArray();
        }

        /// <summary>
        /// Reads only the attribute placed on the member itself, not inherited ones, and gives null
        /// when there is none.
        /// </summary>
        private static InjectAttribute Attribute(ICustomAttributeProvider member) =>
            member.GetCustomAttributes(typeof(InjectAttribute), false).Cast<InjectAttribute>().FirstOrDefault();

        // The battle scene's own objects are bound by the scene, not by the game's installer.
        private static bool IsSceneObject(Type type) =>
            typeof(Component).IsAssignableFrom(type) && type != typeof(ZombiesWarMenuProvider);

        /// <summary>
        /// Resolves the type by its id, or with no id when it is null, and reports whether a
        /// non-null instance came back.
        /// </summary>
        private static bool Resolves(DiContainer container, Type type, object id)
        {
            try
            {
                // The generic ResolveId is built by reflection because the type is only known at
                // run time; Invoke wraps any exception from a failed resolve in
                // TargetInvocationException.
                return container.GetType().GetMethod(nameof(DiContainer.ResolveId)).MakeGenericMethod(type).Invoke(container, new[] { id }) != null;
            }
            catch (TargetInvocationException)
            {
                return false;
            }
        }
    }
}
