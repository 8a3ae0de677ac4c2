/*
 * Holds the game's templates, deserialized from the static data JSON, and serves them by id
 * through typed getters. The id lookups go through one null-safe Find. Load merges into the
 * existing dictionaries rather than replacing them, so several JSON texts can be layered onto the
 * same model. GetPremiumResource scans the resources instead of looking one up.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Zaltanix.Core.Game.Arenas;
using Zaltanix.Core.Game.Base.Model.Quests;
using zaltanix.buildings;
using zaltanix.resources;

namespace zaltanix.corebase {
    /// <summary>
    /// The game's templates, filled from the static data JSON by Load. Each kind is keyed by
    /// template id; lookups of unknown or null ids give null.
    /// </summary>
    public class GameStaticModel<TInApp, TInGame, TResource, TCharacter, TLeveling, TItem, TBuilding, TInventory,
        TConfiguration, TGachaSpin, TBundle, TArena, TQuest, TQuestGroup> : IGameStaticModel
        where TInGame : InGameStaticModel
        where TResource : ResourceStaticModel
        where TCharacter : CharacterStaticModel
        where TItem : ItemStaticModel
        where TBuilding : BuildingStaticModel
        where TInventory : InventoryStaticModel
        where TConfiguration : ConfigurationStaticModel
        where TGachaSpin : GachaSpinStaticModel
        where TArena : ArenaStaticModel
        where TQuest : QuestStaticModel
        where TQuestGroup : QuestGroupStaticModel {

        /// <summary>
        /// The only public template dictionary; the other sections are reached only through the
        /// getters.
        /// </summary>
        [JsonProperty] public Dictionary<string, TCharacter> characters = new Dictionary<string, TCharacter>();
        [JsonProperty] Dictionary<string, TResource> resources = new Dictionary<string, TResource>();
        [JsonProperty] Dictionary<string, TItem> items = new Dictionary<string, TItem>();
        [JsonProperty] Dictionary<string, TBuilding> buildings = new Dictionary<string, TBuilding>();
        [JsonProperty] Dictionary<string, TInventory> inventories = new Dictionary<string, TInventory>();
        [JsonProperty] Dictionary<string, ChestStaticModel> chests = new Dictionary<string, ChestStaticModel>();
        [JsonProperty] Dictionary<string, TGachaSpin> gacha_spins = new Dictionary<string, TGachaSpin>();
        [JsonProperty] Dictionary<string, TArena> arenas = new Dictionary<string, TArena>();
        [JsonProperty] Dictionary<string, TQuest> quests = new Dictionary<string, TQuest>();
        [JsonProperty] Dictionary<string, TQuestGroup> quest_groups = new Dictionary<string, TQuestGroup>();
        /// <summary>
        /// configuration and in_game stay null unless the JSON has those sections, so their getters
        /// may return null.
        /// </summary>
        [JsonProperty] TConfiguration configuration;
        [JsonProperty] TInGame in_game;

        /// <summary>
        /// Fills this model from the static data JSON; sections missing in it keep their content.
        /// </summary>
        public void Load(string json) {
            // Without ObjectCreationHandling.Replace, Json.NET reuses the existing dictionaries
            // and sets entries one by one. Example: characters holding A, loaded with JSON whose
            // characters holds B, ends with A and B, and a repeated id is overwritten by the later
            // text.
            JsonConvert.PopulateObject(json, this);
        }

        public CharacterStaticModel GetCharacter(string id) { return Find(characters, id); }
        /// <summary>
        /// Returns the live values view, so it reflects later Loads and must not be enumerated
        /// during one.
        /// </summary>
        public IEnumerable<TCharacter> GetAllCharacters() { return characters.Values; }
        public ItemStaticModel GetItem(string id) { return Find(items, id); }
        public ResourceStaticModel GetResource(string id) { return Find(resources, id); }
        public BuildingStaticModel GetBuilding(string id) { return Find(buildings, id); }
        public InventoryStaticModel GetInventory(string id) { return Find(inventories, id); }
        public ChestStaticModel GetChest(string id) { return Find(chests, id); }
        public GachaSpinStaticModel GetGachaSpin(string id) { return Find(gacha_spins, id); }
        public ArenaStaticModel GetArena(string id) { return Find(arenas, id); }
        public QuestStaticModel GetQuest(string id) { return Find(quests, id); }
        public QuestGroupStaticModel GetQuestGroup(string id) { return Find(quest_groups, id); }
        public ConfigurationStaticModel GetConfiguration() { return configuration; }
        public InGameStaticModel GetInGame() { return in_game; }

        /// <summary>
        /// The first resource flagged premium; null when none is.
        /// </summary>
        public ResourceStaticModel GetPremiumResource() {
            // The first match in the dictionary's enumeration order wins. With several premium
            // resources, which one is returned follows that order, not the id.
            foreach (TResource resource in resources.Values) {
                if (resource.premium) {
                    return resource;
                }
            }
            return null;
        }

        /// <summary>
        /// Checks the id for null before TryGetValue, which would throw ArgumentNullException on
        /// it. A null id returns null, like an unknown one.
        /// </summary>
        static T Find<T>(Dictionary<string, T> templates, string id) where T : class {
            T template;
            return id != null && templates.TryGetValue(id, out template) ? template : null;
        }
    }
}
