using Newtonsoft.Json;

namespace Zaltanix.Core.Game.Base.Model.Quests
{
    public class QuestGroupStaticModel
    {
        [JsonProperty] public readonly string id;
    }
}
