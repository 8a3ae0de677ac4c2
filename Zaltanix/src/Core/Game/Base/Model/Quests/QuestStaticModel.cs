using Newtonsoft.Json;

namespace Zaltanix.Core.Game.Base.Model.Quests
{
    /// <summary>
    /// Quest template: per step a target value and a resource reward.
    /// </summary>
    public class QuestStaticModel
    {
        [JsonProperty] public readonly string id;
        [JsonProperty] public readonly int[] targets;
        [JsonProperty] public readonly string[] reward_resources;
        [JsonProperty] public readonly int[] reward_amounts;
    }
}
