/*
 * Creates, tracks and ticks spells by GUID. Cast takes the definition from the characters
 * controller and a prefab whose GameObject name equals the type. It instantiates the prefab
 * through the DI container under this object, builds the model and attaches a
 * SpellGameplayController. It binds both, registers the spell and then prepares and casts it at
 * once. Tick advances every live spell and drops and destroys those whose execution has finished.
 * InjectDependencies must run before Cast, and Initialize empties the registry.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Gameplay.Spells;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Model.Spells;
using Zaltanix.ZombiesWar.Ui.Spells;
using Zenject;

namespace Zaltanix.ZombiesWar.Controllers.Battle
{
    /// <summary>
    /// Casts spells from prefabs named after the spell type and ticks them until they end.
    /// </summary>
    public class SpellsController : MonoBehaviour
    {
        [SerializeField]
        private CharactersController _characters;
        [SerializeField]
        private SpellView[] _spellPrefabs;

        private DiContainer _container;
        /// <summary>
        /// Live spells keyed by the GUID given to Cast.
        /// </summary>
        private readonly Dictionary<int, SpellGameplayController> _spells = new Dictionary<int, SpellGameplayController>();

        [Inject]
        public void InjectDependencies(DiContainer container)
        {
            _container = container;
        }

        public void Initialize()
        {
            _spells.Clear();
        }

        /// <summary>
        /// Spells are cards, so their definitions are the characters' ones.
        /// </summary>
        public ZombiesWarCharacterStaticModel FindDefinition(string type)
        {
            return _characters.FindDefinition(type);
        }

        public SpellGameplayController FindController(int guid)
        {
            SpellGameplayController spell;
            // An unknown or already removed GUID gives null.
            return _spells.TryGetValue(guid, out spell) ? spell : null;
        }

        /// <summary>
        /// Returns null, casting nothing, for a type without definition or prefab.
        /// </summary>
        public SpellGameplayController Cast(int guid, double time, string type, int level, Vector3 initialPosition, Vector3 targetPosition, IFaction faction)
        {
            var definition = FindDefinition(type);
            // The name must match exactly; with duplicate names the first prefab in the array
            // wins.
            var prefab = _spellPrefabs.FirstOrDefault(p => p.name == type);
            if (definition == null || prefab == null)
            {
                Debug.LogError("Spell " + type + " has no definition or prefab.");
                return null;
            }

            // The DI container instantiates the prefab, so injected fields on it are filled, and
            // the instance is parented to this object.
            var view = _container.InstantiatePrefab(prefab.gameObject, transform).GetComponent<SpellView>();
            var model = new SpellGameplayModel(guid, definition, level, time, initialPosition, targetPosition, faction);
            var spell = view.gameObject.AddComponent<SpellGameplayController>();
            spell.BindTo(model, view);
            view.Bind(model);
            // A reused GUID replaces the earlier entry in the map.
            _spells[guid] = spell;

            // Preparing must come first: it places the view and finds the area's appliers before
            // casting starts.
            spell.PrepareToCast();
            spell.Cast();
            return spell;
        }

        /// <summary>
        /// A spell whose execution finished is removed and destroyed.
        /// </summary>
        public void Tick(double time, float deltaTime)
        {
            // The loop works on a copy because finished spells are removed from the dictionary
            // during it, and changing a dictionary while enumerating it throws.
            foreach (var spell in _spells.Values.ToList())
            {
                spell.Tick(time, deltaTime);
                if (spell.Model.IsExecuteFinished)
                {
                    _spells.Remove(spell.Model.GUID);
                    Destroy(spell.gameObject);
                }
            }
        }
    }
}
