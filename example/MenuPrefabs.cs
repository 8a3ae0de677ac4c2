/*
 * Builds menu hierarchies in code and fills their components by reflection, so menus can run
 * without authored prefabs. BuildMenus creates the provider with one child per menu type through
 * AddMenu, which runs Fill on each. Set, Get and Field reach private fields anywhere up the type
 * chain. Click and Text use those fields to press buttons and read labels, and Step advances
 * EngineLoop in 1/32 s frames.
 */
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.ZombiesWar.Ui;
using Zaltanix.ZombiesWar.Ui.Menus;
using Zenject;

namespace ZombiesWar.Example
{
    /// <summary>
    /// The menus prefab as the scene holds it (for the example and the tests): the provider with one child per menu (named after
    /// the menu, or its MenuType), each component's serialized fields filled with child objects
    /// (arrays empty). Step once after injecting: the provider sets its menus up in Start.
    /// </summary>
    public static class MenuPrefabs
    {
        public static readonly Type[] CommonMenus =
        {
            typeof(MainBar), typeof(LoadingScreen), typeof(ConfirmationPopup), typeof(BuyResourcesPopup),
            typeof(BuyPremiumPopup), typeof(ShopMenu), typeof(OptionsMenu), typeof(MainMenu)
        };

        /// <summary>Builds the provider and its menus (hidden), binds the provider, then injects them all.</summary>
        public static ZombiesWarMenuProvider BuildMenus(DiContainer container, params Type[] menus)
        {
            var provider = new GameObject("Menus", typeof(RectTransform)).AddComponent<ZombiesWarMenuProvider>();
            // The provider is bound before its menus exist, so later injections can resolve it.
            container.BindInstance(provider);
            // Distinct keeps the first occurrence of each type, so a common menu that is passed in
            // again still gets one child.
            foreach (var type in CommonMenus.Concat(menus).Distinct())
                AddMenu(provider, type, type.Name);
            Set(provider, "_mainBar", Menu<MainBar>(provider));
            Set(provider, "_loadingMenu", Menu<LoadingScreen>(provider));
            var shop = Menu<ShopMenu>(provider);
            Set(shop, "_tabs", new[] { Child(shop.transform, "Gold"), Child(shop.transform, "Gems"), Child(shop.transform, "Characters") });
            // The main menu's OfferButton, searched including inactive children, also gets a
            // Button component on its object.
            Menu<MainMenu>(provider).GetComponentInChildren<Zaltanix.ZombiesWar.Ui.Widgets.OfferButton>(true).gameObject.AddComponent<Button>();
            foreach (var end in provider.GetComponentsInChildren<EndBattleMenu>(true))
                Get<Button>(end, "_exitButton").gameObject.AddComponent<CanvasGroup>();
            return provider;
        }

        public static ZombiesWarBasicMenu AddMenu(ZombiesWarMenuProvider provider, Type type, string name)
        {
            // The menu is filled before it is deactivated, so every menu starts hidden.
            var menu = (ZombiesWarBasicMenu)Fill(Child(provider.transform, name).AddComponent(type));
            menu.gameObject.SetActive(false);
            return menu;
        }

        public static T Menu<T>(ZombiesWarMenuProvider provider) where T : ZombiesWarBasicMenu =>
            provider.GetComponentsInChildren<T>(true).First(menu => menu.GetType() == typeof(T));

        public static GameObject Child(Transform parent, string name)
        {
            var child = new GameObject(name, typeof(RectTransform));
            // Passing false keeps the child's local transform values instead of preserving its
            // world position.
            child.transform.SetParent(parent, false);
            return child;
        }

        /// <summary>An inactive prefab holding T with its serialized fields filled (for pools).</summary>
        public static GameObject Prefab<T>() where T : Component
        {
            var prefab = new GameObject(typeof(T).Name, typeof(RectTransform));
            Fill(prefab.AddComponent<T>());
            prefab.SetActive(false);
            return prefab;
        }

        /// <summary>Gives every empty serialized field of a component an object of its type.</summary>
        public static Component Fill(Component component, int depth = 0)
        {
            // Walks from the concrete type up to, but not into, MonoBehaviour. With DeclaredOnly,
            // each field is visited once, at the level that declares it.
            for (var type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    // Skips private fields without SerializeField and any field already holding a
                    // value, so values set earlier are kept.
                    if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null || field.GetValue(component) != null)
                        continue;
                    var fieldType = field.FieldType;
                    if (fieldType.IsArray)
                        field.SetValue(component, Array.CreateInstance(fieldType.GetElementType(), 0));
                    else if (fieldType == typeof(GameObject))
                        field.SetValue(component, Child(component.transform, field.Name));
                    else if (fieldType == typeof(Transform) || fieldType == typeof(RectTransform))
                        field.SetValue(component, Child(component.transform, field.Name).transform);
                    else if (typeof(Component).IsAssignableFrom(fieldType) && !fieldType.IsAbstract && depth < 3)
                    {
                        var child = Child(component.transform, field.Name).AddComponent(fieldType);
                        field.SetValue(component, typeof(MonoBehaviour).IsAssignableFrom(fieldType) ? Fill(child, depth + 1) : child);
                    }
                }
            }

            return component;
        }

        public static void Set(object target, string name, object value) => Field(target, name).SetValue(target, value);

        public static T Get<T>(object target, string name) => (T)Field(target, name).GetValue(target);

        private static FieldInfo Field(object target, string name)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                // The search starts at the concrete type and climbs the chain, so private fields
                // of base classes are found and the most derived field of that name wins.
                var field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (field != null)
                    return field;
            }

            // Thrown when no type in the chain declares the name.
            throw new MissingFieldException(target.GetType().Name, name);
        }

        /// <summary>
        /// Invokes the button's onClick listeners directly, with no pointer event.
        /// </summary>
        public static void Click(object menu, string button) => Get<Button>(menu, button).onClick.Invoke();

        public static string Text(object menu, string label) => Get<TextMeshProUGUI>(menu, label).text;

        /// <summary>Steps frames of 1/32 s (exact in float, so Time.time sums exactly) for seconds.</summary>
        public static void Step(float seconds)
        {
            // Seconds round to whole frames: 0.5 s is 16 frames, and 0.01 s rounds to 0, so
            // nothing is stepped.
            for (int frame = (int)Math.Round(seconds * 32); frame > 0; frame--)
                EngineLoop.Step(1f / 32);
        }
    }
}
