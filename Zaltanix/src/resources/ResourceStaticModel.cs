using Newtonsoft.Json;

namespace zaltanix.resources {
    /// <summary>
    /// Resource template ("gold", "gems", "time"); premium marks the premium currency and
    /// premium_rate is how much premium one unit is worth.
    /// </summary>
    public class ResourceStaticModel {
        [JsonProperty] public readonly string id;
        [JsonProperty] public readonly bool premium;
        [JsonProperty] public readonly float premium_rate;
    }
}
