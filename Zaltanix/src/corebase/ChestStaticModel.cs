using Newtonsoft.Json;

namespace zaltanix.corebase {
    /// <summary>
    /// Chest template; time_to_open is in seconds.
    /// </summary>
    public class ChestStaticModel {
        [JsonProperty] public readonly string id;
        [JsonProperty] public readonly string icon;
        [JsonProperty] public readonly int time_to_open;
    }
}
