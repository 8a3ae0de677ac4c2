/*
 * Building template as read from the static data, identified by its id.
 */
using Newtonsoft.Json;

namespace zaltanix.buildings {
    public class BuildingStaticModel {
        [JsonProperty] public readonly string id;
    }
}
