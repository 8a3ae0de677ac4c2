/*
 * Holds the battle's factions and the relationships between them, and answers relation queries.
 * Relationships are a flat list of pairs with one kind each. Make removes the pair's other kinds
 * before adding, and RegisterFaction makes every faction friendly to itself. Queries copy matches
 * into two fixed-size arrays created in Initialize and reused by every call. A returned array is
 * overwritten by the next query and padded with empty entries, and any match beyond its size is
 * dropped with a log. CreateFaction spawns a faction's main vehicle through CharactersController
 * and registers the faction only from the spawn callback.
 */
using System;
using System.Collections.Generic;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using UnityEngine;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Settings.Battle.SceneSettings;

namespace Zaltanix.ZombiesWar.Controllers
{
    public class FactionsController : MonoBehaviour, IInitializable
    {
        #region REFERENCES

        [SerializeField]
        CharactersController _charactersController;
        [SerializeField]
        NetworkController _networkController;

        #endregion

        #region DEPENDENCIES INJECTION

        /// <summary>
        /// Read by FindSettings: its MySide value picks which settings a faction id gets.
        /// </summary>
        [Zenject.Inject]
        BattleData _battleData;

        #endregion

        #region PARAMETERS

        [Serializable]
        public struct FactionSettings
        {
            public int Id;
            public Color Color;
            public HealthBar HealthBar;
        }

        /// <summary>
        /// Color and shared health bar widget for the local side; EnemyFactionSettings covers every
        /// other faction id.
        /// </summary>
        public FactionSettings PlayerFactionSettings;
        public FactionSettings EnemyFactionSettings;

        private List<IFaction> _factions;
        private List<RelationshipData> _relationships;
        /// <summary>
        /// Shared result buffers: FindRelationships fills this one and FindRelatedFactions the
        /// next; their contents hold only until the next call that fills them.
        /// </summary>
        private RelationshipData[] _relationshipResultCache;
        private IFaction[] _operationResultsCache;
        /// <summary>
        /// Length of both result buffers, hence the most matches a single query can return, and the
        /// starting capacity of the faction list.
        /// </summary>
        [SerializeField]
        private int _operationsCacheSize = 12;

        #endregion

        #region INITIALIZATION

        public bool IsInitialized { get; private set; }

        public void Initialize()
        {
            // Runs once; every other method needs the lists and buffers created here.
            if (IsInitialized) return;
            _relationships = new List<RelationshipData>(4);
            _relationshipResultCache = new RelationshipData[_operationsCacheSize];
            _operationResultsCache = new IFaction[_operationsCacheSize];
            _factions = new List<IFaction>(_operationsCacheSize);
            IsInitialized = true;
        }

        #endregion

        #region CREATE FACTIONS               

        public void CreateFaction(
            PlayerSettings playerSettings,
            int factionId,
            string vehicleType,
            bool isRemote,
            Action<IFaction> onFactionCreatedAction = null)
        {
            var settings = FindSettings(factionId);
            Faction faction = new Faction(factionId)
            {
                SpawnArea = playerSettings.SpawnArea,
                Camera = playerSettings.Camera,
                Color = settings.Color,
                IsRemote = isRemote
            };                        
            // The vehicle is spawned with the faction id as its character id, at level 0, with its
            // spawn point as target; if Spawn fails, the callback never runs and the faction is
            // not registered.
            _charactersController.Spawn(
                factionId, 
                _networkController.Time,
                vehicleType, 
                0, 
                playerSettings.VehicleSpawnPoint.position,
                playerSettings.VehicleFinalPoint.right,
                playerSettings.VehicleSpawnPoint.position,
                faction,
                (vehicle)=> {
                    // Stops the walk Spawn started, faces the vehicle along the final point's
                    // forward axis and moves it to the final point instead.
                    vehicle.Stop();
                    vehicle.SetPositionAndDirection(
                        playerSettings.VehicleSpawnPoint.position, 
                        playerSettings.VehicleFinalPoint.forward);             
                    vehicle.View.Movable.Move(
                        playerSettings.VehicleFinalPoint.position);          
                    faction.MainVehicle = vehicle;                    

                    // The faction's fixed health bar from its settings replaces the pooled bar
                    // Spawn assigned.
                    settings.HealthBar.BindTo(vehicle.View);
                    
                    vehicle.View.HealthBar = settings.HealthBar;
                    vehicle.View.HealthBar.RefreshValues(vehicle.Model, false);
                    RegisterFaction(faction);
                    if (onFactionCreatedAction != null) onFactionCreatedAction(faction);
                });            
        }

        #endregion

        #region REGISTER FACTIONS

        public void RegisterFaction(IFaction faction)
        {
            // Duplicates are ignored; the self-friendly entry makes AreFriends(f, f) true and puts
            // f in its own friendly list.
            if (_factions.Contains(faction)) return;
            _factions.Add(faction);
            Make(faction, faction, EFactionRelationship.Friendly);
        }

        public void UnregisterFaction(IFaction faction)
        {
            if (!_factions.Contains(faction)) return;
            _factions.Remove(faction);
            // Only the self-friendly entry is removed; other relationships naming this faction
            // stay in the list.
            Unmake(faction, faction, EFactionRelationship.Friendly);
        }

        public IFaction FindFaction(int id)
        {
            foreach (IFaction faction in _factions)
            {
                if (faction.Id == id) return faction;
            }
            return null;
        }

        public FactionSettings FindSettings(int factionId)
        {            
            if (factionId == _battleData.MySide)
                return PlayerFactionSettings;

            return EnemyFactionSettings;
        }


        public IFaction FindEnemyFactionOf(int factionId)
        {
            var faction = this.FindFaction(factionId);
            // Returns null when there is no enemy, because unused buffer slots are null; Length is
            // always _operationsCacheSize, so the check below only trips when that size is zero.
            var enemies = FindRelatedFactions(faction, EFactionRelationship.Enemy);
            if (enemies.Length < 1)
            {
                return null;
            }
            return enemies[0];
        }

        #endregion        

        #region FACTION RELATION CONTROL

        /// <summary>
        /// The first argument is stored as Target and the second as Source. Clearing the other two
        /// kinds first keeps a pair at one kind at a time, e.g. turning friends into enemies drops
        /// the friendly entry. Repeating the same kind adds another entry, and each Unmake removes
        /// one.
        /// </summary>
        public void Make(IFaction faction, IFaction otherFaction,
                         EFactionRelationship relationshipType)
        {

            switch (relationshipType)
            {
                case EFactionRelationship.Enemy:
                    Unmake(faction, otherFaction, EFactionRelationship.Friendly);
                    Unmake(faction, otherFaction, EFactionRelationship.Neutral);
                    break;

                case EFactionRelationship.Friendly:
                    Unmake(faction, otherFaction, EFactionRelationship.Enemy);
                    Unmake(faction, otherFaction, EFactionRelationship.Neutral);
                    break;

                case EFactionRelationship.Neutral:
                    Unmake(faction, otherFaction, EFactionRelationship.Enemy);
                    Unmake(faction, otherFaction, EFactionRelationship.Friendly);
                    break;

                default:
                    break;
            }


            RelationshipData newRelationship;
            newRelationship.Target = faction;
            newRelationship.Source = otherFaction;
            newRelationship.Relationship = relationshipType;
            _relationships.Add(newRelationship);

        }

        public void Unmake(IFaction faction, IFaction otherFaction,
                           EFactionRelationship relationshipType)
        {
            RelationshipData foundRelationship = FindRelationship(faction, otherFaction, relationshipType);

            // FindRelationship returns an empty struct with null factions when nothing matches, so
            // nothing is removed then; otherwise the first equal entry in the list is removed.
            if (IsValid(foundRelationship))
            {
                _relationships.Remove(foundRelationship);
            }
        }

        #endregion        

        #region RELATIONSHIP CHECKS

        public bool AreEnemies(IFaction faction, IFaction otherFaction)
        {
            return Are(faction, otherFaction, EFactionRelationship.Enemy);
        }

        public bool AreFriends(IFaction faction, IFaction otherFaction)
        {
            return Are(faction, otherFaction, EFactionRelationship.Friendly);
        }

        public bool AreNeutral(IFaction faction, IFaction otherFaction)
        {
            return Are(faction, otherFaction, EFactionRelationship.Neutral);
        }

        public bool Are(IFaction faction, IFaction otherFaction,
                        EFactionRelationship relationshipType)
        {
            // Matches either direction, so Are(a, b, k) equals Are(b, a, k); empty padding entries
            // have null factions and never match two non-null factions.
            RelationshipData[] foundRelationships = FindRelationships(faction);

            foreach (RelationshipData relationship in foundRelationships)
            {
                if (relationship.Relationship != relationshipType) continue;
                if ((relationship.Source == faction) &&
                    (relationship.Target == otherFaction) ||
                    (relationship.Source == otherFaction) &&
                    (relationship.Target == faction))
                {
                    return true;
                }
            }

            return false;
        }        

        #endregion

        #region RELATED FACTIONS CONTROL

        public IFaction[] FindRelatedFactions(IFaction faction, EFactionRelationship relationshipType)
        {
            CleanOperationsCache(_operationResultsCache);

            RelationshipData[] foundRelationships = FindRelationships(faction);

            int index = 0;
            foreach (RelationshipData relationship in foundRelationships)
            {
                if (relationship.Relationship != relationshipType) continue;
                // Takes whichever side is not the given faction; a self-relationship, where both
                // sides are the faction, yields the faction itself.
                IFaction otherFaction = (relationship.Source == faction) ? relationship.Target : relationship.Source;
                // Matches past the buffer are logged and dropped, so callers see at most
                // _operationsCacheSize factions.
                if (index >= _operationResultsCache.Length)
                {
                    Debug.Log("Factions controller operation cache is not large enoug. Check the cache size.");
                }
                else
                {
                    _operationResultsCache[index] = otherFaction;
                    ++index;
                }                
            }

            return _operationResultsCache;
        }

        private RelationshipData[] FindRelationships(IFaction faction)
        {
            // Wiping first stops entries from an earlier, longer result from showing up after the
            // real matches.
            CleanRelationsCache(_relationshipResultCache);
            int index = 0;
            foreach (RelationshipData relationship in _relationships)
            {
                if (relationship.Source == faction || relationship.Target == faction)
                {
                    if (index >= _relationshipResultCache.Length)
                    {
                        Debug.LogWarning("Factions controller operation cache is not large enough. Check the cache size.");
                        // Keeps scanning, so every extra match logs a warning, but none is stored.
                        continue;
                    }
                    _relationshipResultCache[index++] = relationship;
                }
            }
            return _relationshipResultCache;
        }

        private RelationshipData FindRelationship(IFaction faction, IFaction otherFaction, EFactionRelationship relationshipType)
        {
            RelationshipData[] foundRelationships = FindRelationships(faction);

            foreach (RelationshipData relationship in foundRelationships)
            {
                // Turns the entry around so the comparison works whichever side the faction was
                // stored on.
                IFaction _otherFaction = (faction == relationship.Target) ? relationship.Source : relationship.Target;

                if (_otherFaction != otherFaction) continue;
                if (relationship.Relationship != relationshipType) continue;

                return relationship;
            }

            // The default struct, with null factions, means not found; IsValid tells it apart.
            return new RelationshipData();
        }

        private bool IsValid(RelationshipData relationship)
        {
            if (relationship.Source == null) return false;
            if (relationship.Target == null) return false;
            return true;
        }

        private void CleanRelationsCache(RelationshipData[] cache)
        {
            for (int index = 0; index < cache.Length; ++index)
            {
                cache[index] = new RelationshipData();
            }
        }

        private void CleanOperationsCache(IFaction[] cache)
        {
            for (int index = 0; index < cache.Length; ++index)
            {
                cache[index] = null;
            }
        }

        #endregion        

        #region WIN AND LOSE

        /// <summary>
        /// Counts living characters of the faction whose template, looked up by template id, is a
        /// turret; entries with no model, a dead model, another faction or no template are skipped.
        /// </summary>
        public int CalculateRemainingTurrets(IFaction faction)
        {
            int count = 0;
            foreach (var item in _charactersController)
            {
                if (item == null) continue;
                if (item.Model == null) continue;
                if (item.Model.IsDead) continue;
                if (item.Model.Faction != faction) continue;
                var template = _charactersController.FindDefinition(item.Model.TemplateId);
                if (template == null) continue;
                if (template.Type != Model.ECardType.Turret) continue;
                count++;
            }

            return count;
        }
        #endregion

        #region Helper classes

        /// <summary>
        /// A default value, with both factions null, is what the lookups return when there is no
        /// relationship.
        /// </summary>
        struct RelationshipData
        {
            public IFaction Target;
            public IFaction Source;
            public EFactionRelationship Relationship;
        }

        #endregion
    }
}
