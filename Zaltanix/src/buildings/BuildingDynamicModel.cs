/*
 * Player data for one building, naming the template it was made from.
 */
using Newtonsoft.Json;

namespace zaltanix.buildings {
    public class BuildingDynamicModel {
        [JsonProperty] public string templateId;
    }
}
