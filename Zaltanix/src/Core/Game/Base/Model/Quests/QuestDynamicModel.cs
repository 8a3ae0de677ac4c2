/*
 * Quest data read from JSON, holding only the id of its template.
 */
using Newtonsoft.Json;

namespace Zaltanix.Core.Game.Base.Model.Quests
{
    public class QuestDynamicModel
    {
        [JsonProperty] public readonly string template_id;
    }
}
