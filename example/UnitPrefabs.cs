/*
 * Builds in code the prefabs and pools a scene would get from the editor: inactive GameObjects
 * whose private serialized fields are filled by field name through Set. CharacterPrefab assembles
 * a unit's physics body, view with sound keys, controller, attack, movement and an AI child, and
 * NursePrefab and UndeadPrefab add their own child parts on top. SetupCharacters wires a
 * CharactersController to the battle with a health-bar pool, a deploy-effect pool and one pool per
 * unit prefab keyed by the prefab's name.
 */
using System;
using BehaviorDesigner.Runtime;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.Core.Game.Utils.Pools;
using Zaltanix.ZombiesWar.Controllers;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Gameplay.Areas;
using Zaltanix.ZombiesWar.Gameplay.Attack;
using Zaltanix.ZombiesWar.Gameplay.Characters;
using Zaltanix.ZombiesWar.Gameplay.Effects;
using Zaltanix.ZombiesWar.Gameplay.Movement;
using Zaltanix.ZombiesWar.Gameplay.Sight;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using ZombiesWar.Controllers.Characters;
using static ZombiesWar.Example.MenuPrefabs;

namespace ZombiesWar.Example
{
    // Unit prefabs and pools as the editor holds them (for the example and the tests): inactive objects, serialized fields set.
    public static class UnitPrefabs
    {
        /// <summary>
        /// The GameObject constructor adds the other component types first, so T is added last and
        /// is the one returned.
        /// </summary>
        public static T Child<T>(GameObject parent, string name, params Type[] others) where T : Component
        {
            var child = new GameObject(name, others);
            child.transform.SetParent(parent.transform);
            return child.AddComponent<T>();
        }

        /// <summary>
        /// The object is deactivated before any component is added, so Unity calls none of their
        /// Awake or OnEnable while the prefab is built.
        /// </summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            var prefab = new GameObject(name);
            prefab.SetActive(false);
            foreach (var component in components)
            {
                prefab.AddComponent(component);
            }
            return prefab;
        }

        /// <summary>
        /// The pool object is named after the prefab plus " Pool", sits under the holder, and gets
        /// the prefab through its private field.
        /// </summary>
        public static ObjectPool Pool(GameObject holder, GameObject prefab)
        {
            var pool = new GameObject(prefab.name + " Pool");
            pool.transform.SetParent(holder.transform);
            var objectPool = pool.AddComponent<ObjectPool>();
            Set(objectPool, "_prefab", prefab);
            return objectPool;
        }

        // Unit prefab names are their template ids.
        public static void SetupCharacters(CharactersController characters, BattleController battle, params GameObject[] units)
        {
            Set(characters, "_factionsController", battle.Factions);
            Set(characters, "_battleController", battle);
            Set(characters, "_healthBarPool", Pool(characters.gameObject, HealthBarPrefab()));
            Set(characters, "_deployFxPool", Pool(characters.gameObject, Prefab("DeployFx", typeof(ParticleSystem))));
            var pools = characters.gameObject.AddComponent<PoolByType>();
            // One entry per unit prefab, typed by its name: NursePrefab yields "NURSE", the
            // template id the prefab name must match.
            Set(pools, "_pools", Array.ConvertAll(units,
                unit => new PoolByType.Entry { Type = unit.name, Pool = Pool(characters.gameObject, unit) }));
            Set(characters, "_charactersPool", pools);
        }

        public static GameObject HealthBarPrefab()
        {
            var prefab = Prefab("HealthBar", typeof(RectTransform));
            var bar = prefab.AddComponent<HealthBar>();
            Set(bar, "_distribution", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
            // Each bar part is its own RectTransform child of the prefab.
            Set(bar, "_primaryBar", Part<Slider>(prefab, "Primary"));
            Set(bar, "_secondaryBar", Part<Slider>(prefab, "Secondary"));
            Set(bar, "_primaryForeground", Part<Image>(prefab, "PrimaryFill"));
            Set(bar, "_secondaryForeground", Part<Image>(prefab, "SecondaryFill"));
            Set(bar, "_levelLabel", Part<TextMeshProUGUI>(prefab, "Level"));
            return prefab;
        }

        /// <summary>
        /// Like Child, but the part always has a RectTransform.
        /// </summary>
        public static T Part<T>(GameObject parent, string name) where T : Component
        {
            var part = new GameObject(name, typeof(RectTransform));
            part.transform.SetParent(parent.transform);
            return part.AddComponent<T>();
        }

        public static GameObject CharacterPrefab<T>(string name) where T : CharacterGameplayController
        {
            var prefab = Prefab(name, typeof(Rigidbody));
            prefab.AddComponent<CapsuleCollider>().radius = 0.5f;
            var view = prefab.AddComponent<CharacterGameplayView>();
            // Sound keys derive from the name, e.g. "NURSE" gives "NURSE_spawn", "NURSE_hit" and
            // "NURSE_die"; ranged damage has none.
            Set(view, "_spawnSounds", new[] { name + "_spawn" });
            Set(view, "_meleeDamagedSounds", new[] { name + "_hit" });
            Set(view, "_rangedDamagedSounds", new string[0]);
            Set(view, "_dieSounds", new[] { name + "_die" });
            var controller = prefab.AddComponent<T>();
            controller.View = view;
            prefab.AddComponent<AttackPerformer>();
            prefab.AddComponent<Movable>();

            var ai = new GameObject("AI");
            ai.transform.SetParent(prefab.transform);
            // The AI lives on its own child, with its tree and field of view set through their
            // fields by name.
            controller.AI = ai.AddComponent<CharacterAIController>();
            Set(controller.AI, "Tree", ai.AddComponent<BehaviorTree>());
            Set(controller.AI, "FieldOfView", ai.AddComponent<FieldOfView>());
            return prefab;
        }

        public static GameObject NursePrefab()
        {
            var prefab = CharacterPrefab<NurseGameplayController>("NURSE");
            // The heal area is a named child built by Area, stored in the controller's private
            // field.
            Set(prefab.GetComponent<NurseGameplayController>(), "_healArea", Area(prefab, "HealArea"));
            return prefab;
        }

        public static GameObject UndeadPrefab()
        {
            var prefab = CharacterPrefab<UndeadGameplayController>("UNDEAD");
            var binder = Part<ResurrectionAnimationBinder>(prefab, "Resurrection");
            // The resurrection binder is a child part with a duration of 1 second.
            Set(binder, "_duration", 1f);
            return prefab;
        }

        // An area with its three appliers, on a new child or (no name) on the holder.
        public static Area Area(GameObject holder, string name)
        {
            var target = holder;
            // With a null name the components go on the holder itself, with no new child.
            if (name != null)
            {
                target = new GameObject(name);
                target.transform.SetParent(holder.transform);
            }
            target.AddComponent<DamageEffectApplier>();
            target.AddComponent<HealEffectApplier>();
            // An empty effects array means this applier carries no stat modifiers.
            target.AddComponent<StatsModifiersApplier>().Effects = new StatsModifiersApplier.StatEffectSetting[0];
            var area = target.AddComponent<Area>();
            // Initialize is called once all three appliers are on the object.
            area.Initialize();
            return area;
        }

        public static void SetProperty(object target, string property, object value)
        {
            // GetProperty gives null for a name with no public property, so such a name throws
            // NullReferenceException here.
            target.GetType().GetProperty(property).SetValue(target, value);
        }
    }
}
