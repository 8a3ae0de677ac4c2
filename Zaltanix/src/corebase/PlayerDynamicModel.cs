/*
 * Main player data as read from the player JSON, holding the player's level.
 */
using Newtonsoft.Json;

namespace zaltanix.corebase {
    public class PlayerDynamicModel {
        [JsonProperty] public int level;
    }
}
