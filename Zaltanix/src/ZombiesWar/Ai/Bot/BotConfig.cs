using Newtonsoft.Json;

namespace Zaltanix.ZombiesWar.Ai.Bot
{
    /// <summary>
    /// An offline opponent profile: chosen while the player's streak is within
    /// min_streak..max_streak; force_cards go into its deck first, forgotten_cards never ("none"
    /// is an empty slot in both).
    /// </summary>
    public class BotConfig
    {
        [JsonProperty] public readonly string id;
        [JsonProperty] public readonly int min_streak;
        [JsonProperty] public readonly int max_streak;
        [JsonProperty] public readonly string[] valid_names;
        [JsonProperty] public readonly string[] force_cards;
        [JsonProperty] public readonly string[] forgotten_cards;
    }
}
