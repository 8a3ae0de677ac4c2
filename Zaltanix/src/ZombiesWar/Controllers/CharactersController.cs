/*
 * Spawns, tracks, ticks and removes the battle's characters, each stored under an integer id.
 * Spawn builds a gameplay model from the static template and a fresh dynamic model, takes the
 * character object, a health bar and a deploy effect from pools, and registers the character.
 * Removal is deferred: KillCharacter queues the id and returns the objects to their pools after a
 * two-second tween, while Tick drops queued ids from the dictionary before ticking the rest.
 * Initialize must run before KillCharacter, since the queue is created there. Lookups, faction
 * relation checks and id generation work from the same dictionary and factions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zaltanix.corebase;
using Zaltanix.Core.Game.Utils.Pools;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Gameplay.Areas;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Model.Battle;
using DG.Tweening;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Controllers
{   
    public class CharactersController : MonoBehaviour, IEventListener, IEnumerable<CharacterGameplayController>, IInitializable
    {

        #region REFERENCES

        [Header("References")]
        [SerializeField]
        private PoolByType _charactersPool;  
        [SerializeField]
        private ObjectPool _healthBarPool;
        [SerializeField]
        private ObjectPool _deployFxPool;

        #endregion

        #region CONTROLLERS

        [Header("Controllers")]
        [SerializeField]
        private FactionsController _factionsController;        
        [SerializeField]
        protected  Battle.BattleController _battleController; 

        #endregion

        #region PARAMETERS
        [Header("Sound")]
        [SerializeField]
        string _onCharacterDeploySound;

        #endregion

        #region ATTRIBUTES
        private IGameStaticModel _gameStaticModel;
        private IGameDynamicModel _gameDynamicModel;


        /// <summary>
        /// Ids waiting to leave _spawnedCharacters; created in Initialize, filled by KillCharacter
        /// and emptied by RemoveKilledCharacters.
        /// </summary>
        private List<int> _charactersToRemove;

        /// <summary>
        /// Every registered character, keyed by the id given to Spawn; a killed character stays
        /// here until the next Tick or Dispose.
        /// </summary>
        public Dictionary<int, CharacterGameplayController> _spawnedCharacters = new Dictionary<int, CharacterGameplayController>();
        #endregion

        #region DEPENDENCIES INJECTION

        /// <summary>
        /// The dynamic model is the one Zenject binds with the id "localplayer"; FindInstance reads
        /// characters from it.
        /// </summary>
        [Zenject.Inject]
        public void InjectDependencies(IGameStaticModel gameStaticModel, [Zenject.Inject(Id = "localplayer")]IGameDynamicModel gameDynamicModel)
        {
            _gameStaticModel = gameStaticModel;
            _gameDynamicModel = gameDynamicModel;
        }

        #endregion

        #region INITIALIZATION

        public bool IsInitialized { get; private set; }

        public void Initialize()
        {
            // A second call does nothing, so the pools and the removal queue are set up only once.
            if (IsInitialized) return;

            _charactersPool.Initialize();
            _healthBarPool.Initialize();

            _charactersToRemove = new List<int>(12);            

            Subscribe();

            IsInitialized = true;
        }

        #endregion

        #region INTERNAL SUBSCRIPTIONS

        public IMessageBus MessageBus { get; private set; }

        [Zenject.Inject]
        public void InjectDependencies(IMessageBus messageBus)
        {
            MessageBus = messageBus;
        }

        public bool IsSubscribed { get; private set; }

        public void Subscribe()
        {
        }

        public void UnSubscribe()
        {
        }

        #endregion

        /// <summary>
        /// False for a null controller, a controller without a model, or a dead model.
        /// </summary>
        public static bool IsValid(CharacterGameplayController character)
        {
            if (character == null) return false;
            if (character.Model == null) return false;
            if (character.Model.IsDead) return false;

            return true;
        }       

        #region SPAWN CHARACTERS

        /// <summary>
        /// Returns null and registers nothing when the id is taken, the type has no template, the
        /// pool gives no object or none with a CharacterGameplayController, or no health bar is
        /// free. On success the character is initialized, set walking toward target, registered,
        /// shown with a deploy effect and then passed to onSpawnedAction.
        /// </summary>
        public CharacterGameplayController Spawn(int id, double currentTime, string type, int level, Vector3 position, Vector3 direction, Vector3 target, IFaction faction, Action<CharacterGameplayController> onSpawnedAction = null)
        {
            if (_spawnedCharacters.ContainsKey(id))
            {
                Debug.LogError("A character with id " + id + " is already spawned. Ignoring this spawn.");
                return null;
            }

            var template = FindDefinition(type);

            if (template == null)
            {
                Debug.LogError("Character with template " + type + " not found!");
                return null;
            }



            GameObject gameObject = _charactersPool.Provide(type);

            if (gameObject == null || gameObject.GetComponent<CharacterGameplayController>() == null)
            {
                Debug.LogError("Imposible spawnear " + type);
                return null;
            }

            var character = gameObject.GetComponent<CharacterGameplayController>();

            // Starting health is the template's HP at the requested level, e.g. level 2 starts
            // with HP[2].
            var dynamicData = new ZombiesWar.Characters.ZombiesWarCharacterDynamicModel
            {
                id = type,
                level = level,
                current_health = template.HP[level],
                fragments = 1,
                templateId = type,
                xp = 0
            };                 

            var gameplayModel = new ZombieWar.Model.Characters.CharacterGameplayModel(template, dynamicData)
            {
                Faction = faction,
                FinalTarget = target,
                Id = id
            };         

            HealthBar healthbarInstance = this.GetNewHealthBar();
            if (healthbarInstance == null)
            {
                // Gives the character object already taken back to its pool, so a failed spawn
                // leaves no object checked out.
                _charactersPool.Free(gameObject);
                return null;
            }
            healthbarInstance.Hide();
            // Bars of non-remote factions raycast with the local player's camera when a player
            // faction exists; remote factions, or any faction when there is no player faction, use
            // the faction's own camera.
            if (!faction.IsRemote && _battleController.PlayerFaction != null)
            {
                healthbarInstance.RaycastCamera = _battleController.PlayerFaction.Camera;
            }
            else
            {
                healthbarInstance.RaycastCamera = faction.Camera;
            }
            
            character.Initialize(template, gameplayModel, position, direction, healthbarInstance);
            character.Walk(currentTime, position, direction, target);

            // Registration comes after setup, so every earlier return leaves the dictionary
            // untouched.
            _spawnedCharacters.Add(id, character);   

            ShowDeployFeedback(position);

            // The callback runs after registration, so it can already find the character by id.
            if (onSpawnedAction != null)
            {
                onSpawnedAction(character);
            }

            return character;
        }

        #endregion                                       

        #region KILL CHARACTERS

        /// <summary>
        /// Unknown ids and ids already queued for removal are ignored, so a unit is freed once.
        /// </summary>
        public void KillCharacter(int charId)
        {
            CharacterGameplayController character = FindCharacterController(charId);

            if (character == null || _charactersToRemove.Contains(charId))
            {
                return;
            }            

            // Only the id is queued here; the dictionary entry goes on the next Tick, while the
            // objects stay alive until the callback below.
            _charactersToRemove.Add(charId);            

            Sequence sequence = DOTween.Sequence();            

            sequence.AppendInterval(2f);

            // After two seconds the character is disposed, then its view's current health bar and
            // its own object go back to their pools.
            sequence.AppendCallback(()=> {
                character.Dispose();
                _healthBarPool.Free(((HealthBar)character.View.HealthBar).gameObject);
                _charactersPool.Free(character.gameObject);
            });
            
            // Play all.
            sequence.Play();
        }

        void ShowDeployFeedback(Vector3 position)
        {
            Sequence sequence = DOTween.Sequence();
            // The effect is taken at once, placed and played by the first callback, and returned
            // to its pool two seconds later.
            ParticleSystem deployFx = _deployFxPool.Provide().GetComponent<ParticleSystem>();
            sequence.AppendCallback(()=> {
                deployFx.transform.position = position;
                deployFx.Play();
            });
            sequence.AppendInterval(2f);

            sequence.AppendCallback(()=> {
                _deployFxPool.Free(deployFx.gameObject);
            });
            
            // Play all.
            sequence.Play();
        }
        #endregion

        #region CREATE WIGETS

        /// <summary>
        /// Returns null when the pool has nothing to give; Spawn then gives the character back.
        /// </summary>
        private HealthBar GetNewHealthBar()
        {
            GameObject gameObject = _healthBarPool.Provide();

            if (gameObject == null)
            {
                return null;
            }

            return gameObject.GetComponent<HealthBar>();
        }
        #endregion

        #region FIND CHARACTERS

        /// <summary>
        /// Null for an unknown id; an id queued by KillCharacter is still found until the next
        /// Tick.
        /// </summary>
        public CharacterGameplayController FindCharacterController(int guid)
        {
            CharacterGameplayController character;

            if (!_spawnedCharacters.TryGetValue(guid, out character))
            {
                return null;
            }

            return character;
        }

        public ICharacter FindCharacterView(int guid)
        {
            
            var controller = FindCharacterController(guid);

            if (controller == null)
                return null;

            return controller.View;
        }

        public ZombiesWar.Characters.ZombiesWarCharacterStaticModel FindDefinition(string type)
        {            
            return _gameStaticModel.GetCharacter(type) as ZombiesWar.Characters.ZombiesWarCharacterStaticModel;
        }

        public ZombiesWar.Characters.ZombiesWarCharacterDynamicModel FindInstance(string type)
        {
            return _gameDynamicModel.GetCharacter(type) as ZombiesWar.Characters.ZombiesWarCharacterDynamicModel;
        }

        /// <summary>
        /// Walks every spawned character, so the cost grows with their number; null when no view
        /// matches.
        /// </summary>
        public IHealthBar FindHealthBar(IEntity character)
        {
            foreach (var item in _spawnedCharacters)
            {
                if (item.Value.View == character)
                {
                    return item.Value.View.HealthBar;
                }
            }
            return null;
        }

        #endregion

        #region RELATION_CHECK

        /// <summary>
        /// True for the local player's own units; IsLocalAiCharacter covers the other non-remote
        /// factions.
        /// </summary>
        public bool IsLocalPlayerCharacter(int guid)
        {
            var character = FindCharacterController(guid);
            if (character == null) return false;
            // When the battle has no player faction, no character passes this test, and every
            // non-remote one counts as local AI instead.
            return (!character.Model.Faction.IsRemote && character.Model.Faction == _battleController.PlayerFaction);
        }

        public bool IsLocalAiCharacter(int guid)
        {
            var character = FindCharacterController(guid);
            if (character == null) return false;
            return (!character.Model.Faction.IsRemote && character.Model.Faction != _battleController.PlayerFaction);
        }

        public bool IsRemotePlayerCharacter(int guid)
        {
            var character = FindCharacterController(guid);
            if (character == null) return false;
            return character.Model.Faction.IsRemote;
        }

        #endregion

        #region ENTITY IDENTIFIERS

        public int GenerateGUID(IFaction faction)
        {
            int idsPerPlayerFaction = 1000;
            // Each faction gets a block of 1000 ids: with faction Id 0 and counter 5 this returns
            // 1005 and leaves the counter at 6. Ids stay distinct across factions only while each
            // counter stays below 1000.
            return (faction.Id + 1) * idsPerPlayerFaction + faction.EntitiesGUID++;
        }

        #endregion

        public void Tick(double networkTime, float deltaTime)
        {
            // Purging first means characters killed since the last Tick are not ticked again; a
            // KillCharacter call during the loop only touches the queue, not the dictionary.
            RemoveKilledCharacters();
            foreach (var item in _spawnedCharacters)
            {
                item.Value.Tick(networkTime, deltaTime);
            }
        }

        private void RemoveKilledCharacters()
        {
            // Guards calls made before Initialize has created the queue.
            if (_charactersToRemove == null) return;

            foreach (int charID in _charactersToRemove)
            {
                _spawnedCharacters.Remove(charID);
            }            
            _charactersToRemove.Clear();
        }

        #region ENUMERABLE

        public void Dispose()
        {
            // Queuing inside the loop does not change the dictionary; the purge below then empties
            // it at once, while the objects are still freed by the two-second tweens.
            foreach (var item in _spawnedCharacters)
            {
                KillCharacter(item.Key);                
            }
            RemoveKilledCharacters();
            UnSubscribe();
        }

        public IEnumerator<CharacterGameplayController> GetEnumerator()
        {
            // Enumerates the live dictionary values, so the dictionary must not change while a
            // caller iterates.
            return _spawnedCharacters.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion
    }
}
