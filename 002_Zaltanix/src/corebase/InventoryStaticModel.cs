using Newtonsoft.Json;

namespace zaltanix.corebase {
    public class InventoryStaticModel {
        [JsonProperty] public readonly string id;
    }
}
