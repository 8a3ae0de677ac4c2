/*
 * Item template as read from the static data, identified by its id.
 */
using Newtonsoft.Json;

namespace zaltanix.corebase {
    public class ItemStaticModel {
        [JsonProperty] public readonly string id;
    }
}
