using Newtonsoft.Json;

namespace Zaltanix.Core.Game.Arenas
{
    /// <summary>
    /// Arena template ("ARENA_1", ...): a player is in the last arena whose min_elo the elo
    /// reaches; scene is the battle scenario played there.
    /// </summary>
    public class ArenaStaticModel
    {
        [JsonProperty] public readonly string id;
        [JsonProperty] public readonly int min_elo;
        [JsonProperty] public readonly string scene;
    }
}
