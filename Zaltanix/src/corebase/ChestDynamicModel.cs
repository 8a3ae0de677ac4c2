using System;
using Newtonsoft.Json;

namespace zaltanix.corebase {
    /// <summary>
    /// A chest the player holds; arena is the arena id it was won in ("ARENA_1"), creationTime a
    /// unix timestamp.
    /// </summary>
    public class ChestDynamicModel {
        [JsonProperty] public string id;
        [JsonProperty] public string templateId;
        [JsonProperty] public string arena;
        [JsonProperty] public int creationTime;
        [JsonProperty] public bool isOpening;
        [JsonProperty] public DateTime startOpenTime;
        [JsonProperty] public DateTime finishOpenTime;
    }
}
