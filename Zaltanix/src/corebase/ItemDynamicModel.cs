/*
 * Player data for one item: its template id and how many are held.
 */
using Newtonsoft.Json;

namespace zaltanix.corebase {
    public class ItemDynamicModel {
        [JsonProperty] public string templateId;
        [JsonProperty] public int quantity;
    }
}
