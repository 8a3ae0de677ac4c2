/*
 * Player data for one inventory, naming the template it was made from.
 */
using Newtonsoft.Json;

namespace zaltanix.corebase {
    public class InventoryDynamicModel {
        [JsonProperty] public string templateId;
    }
}
