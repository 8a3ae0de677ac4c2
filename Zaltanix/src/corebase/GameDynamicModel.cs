/*
 * Holds one player's data as deserialized from server-shaped JSON and answers lookups over it.
 * Load populates the fields in place, replacing each section the JSON carries and leaving the rest
 * untouched. The getters then read the dictionaries through a shared null-safe Find. The two
 * Remove methods are the only mutators of the chest sections.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Zaltanix.Core.Game.Base.Model.Quests;
using zaltanix.buildings;

namespace zaltanix.corebase {
    /// <summary>
    /// The player's data as the server sends it, filled by Load. Everything is keyed by uid except
    /// characters (by template id), player chests (by inventory slot) and free chests (by chest id).
    /// Lookups of unknown keys give null.
    /// </summary>
    public class GameDynamicModel<TPlayer, TCharacter, TItem, TBuilding, TInventory, TProgress, TQuest, TQuestGroup,
        TStatistics, TInbox, TSale, TIncrementalSale, TFriend, TSuggestedFriends> : IGameDynamicModel
        where TPlayer : PlayerDynamicModel
        where TCharacter : CharacterDynamicModel
        where TItem : ItemDynamicModel
        where TBuilding : BuildingDynamicModel
        where TInventory : InventoryDynamicModel
        where TQuest : QuestDynamicModel {

        /// <summary>
        /// Key under which the main character sits in the characters dictionary, beside the
        /// ordinary template-id keys.
        /// </summary>
        const string MainCharacter = "MAIN_PLAYER";

        [JsonProperty] public TPlayer main_player;
        [JsonProperty] protected Dictionary<string, TCharacter> characters = new Dictionary<string, TCharacter>();
        [JsonProperty] protected Dictionary<string, TItem> items = new Dictionary<string, TItem>();
        [JsonProperty] protected Dictionary<string, TBuilding> buildings = new Dictionary<string, TBuilding>();
        [JsonProperty] protected Dictionary<string, TInventory> inventories = new Dictionary<string, TInventory>();
        /// <summary>
        /// Keyed by inventory slot, unlike free_chests below, which is keyed by chest id. The same
        /// ChestDynamicModel type serves both.
        /// </summary>
        [JsonProperty("player_chests")] protected Dictionary<string, ChestDynamicModel> playerChests = new Dictionary<string, ChestDynamicModel>();
        [JsonProperty("free_chests")] protected Dictionary<string, ChestDynamicModel> freeChests = new Dictionary<string, ChestDynamicModel>();
        [JsonProperty("quests")] protected Dictionary<string, TQuest> _quests = new Dictionary<string, TQuest>();
        [JsonProperty("quest_groups")] protected Dictionary<string, TQuestGroup> _questGroups = new Dictionary<string, TQuestGroup>();
        [JsonProperty] public Dictionary<string, TSale> sales = new Dictionary<string, TSale>();
        [JsonProperty] protected TFriend friends;
        [JsonProperty("suggested_friends")] protected TSuggestedFriends suggestedFriends;

        /// <summary>
        /// Replaces the sections the player data JSON holds; the others keep their content.
        /// </summary>
        public void Load(string json) {
            // ObjectCreationHandling.Replace makes Json.NET build a fresh dictionary or object for
            // each property present in the JSON, instead of merging into the existing one.
            // Example: characters holds A and B and the JSON's characters holds only C, so
            // afterwards only C remains. A JSON without a characters key leaves A and B in place.
            JsonConvert.PopulateObject(json, this, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
        }

        /// <summary>
        /// These return live key views. Removing a player chest while enumerating PlayerChests
        /// makes the enumerator throw InvalidOperationException, so copy the keys first.
        /// </summary>
        public IEnumerable<string> Characters { get { return characters.Keys; } }
        public IEnumerable<string> Items { get { return items.Keys; } }
        public IEnumerable<string> Buildings { get { return buildings.Keys; } }
        public IEnumerable<string> Inventories { get { return inventories.Keys; } }
        public IEnumerable<string> PlayerChests { get { return playerChests.Keys; } }
        public IEnumerable<string> Quests { get { return _quests.Keys; } }

        public CharacterDynamicModel GetCharacter(string templateId) { return Find(characters, templateId); }
        public TCharacter GetMainCharacter() { return Find(characters, MainCharacter); }
        public TItem GetItem(string uid) { return Find(items, uid); }
        public TBuilding GetBuilding(string uid) { return Find(buildings, uid); }
        public TInventory GetInventory(string uid) { return Find(inventories, uid); }
        public ChestDynamicModel GetPlayerChest(string slot) { return Find(playerChests, slot); }
        public ChestDynamicModel GetFreeChest(string id) { return Find(freeChests, id); }
        public TFriend GetFriends() { return friends; }
        public TSuggestedFriends GetSuggestedFriends() { return suggestedFriends; }
        /// <summary>
        /// Removing a slot or id that is absent does nothing.
        /// </summary>
        public void RemovePlayerChest(string slot) { playerChests.Remove(slot); }
        public void RemoveFreeChest(string id) { freeChests.Remove(id); }

        /// <summary>
        /// The null check is needed because Dictionary.TryGetValue throws ArgumentNullException on
        /// a null key. Here a null key, like a missing one, yields null.
        /// </summary>
        static T Find<T>(Dictionary<string, T> models, string key) where T : class {
            T model;
            return key != null && models.TryGetValue(key, out model) ? model : null;
        }
    }
}
