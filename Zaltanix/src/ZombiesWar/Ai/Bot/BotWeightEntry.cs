using Newtonsoft.Json;

namespace Zaltanix.ZombiesWar.Ai.Bot
{
    /// <summary>
    /// A character template's row in the bot advantage table: number is its column index and
    /// advantages[j] its advantage over the template numbered j.
    /// </summary>
    public class BotWeightEntry
    {
        [JsonProperty] public readonly int number;
        [JsonProperty] public readonly float[] advantages;
    }
}
