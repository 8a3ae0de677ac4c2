using System;
using Newtonsoft.Json;

namespace zaltanix.corebase {
    /// <summary>
    /// A gacha spin costs amount of resource and can be launched while active, from start_date
    /// up to end_date.
    /// </summary>
    public class GachaSpinStaticModel {
        [JsonProperty] public readonly bool active;
        [JsonProperty] public readonly DateTime start_date;
        [JsonProperty] public readonly DateTime end_date;
        [JsonProperty] public readonly string resource;
        [JsonProperty] public readonly int amount;
    }
}
