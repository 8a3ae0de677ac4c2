using System.Collections.Generic;

namespace zaltanix.corebase {
    /// <summary>
    /// The player's data. Player chests are keyed by inventory slot, free chests by chest id.
    /// </summary>
    public interface IGameDynamicModel {
        IEnumerable<string> PlayerChests { get; }
        CharacterDynamicModel GetCharacter(string id);
        ChestDynamicModel GetPlayerChest(string slot);
        ChestDynamicModel GetFreeChest(string id);
        void RemovePlayerChest(string slot);
        void RemoveFreeChest(string id);
    }
}
