using Newtonsoft.Json;

namespace zaltanix.corebase {
    /// <summary>
    /// A character the player owns, keyed by its template id in the player data.
    /// </summary>
    public class CharacterDynamicModel {
        [JsonProperty] public string templateId;
        [JsonProperty] public int level;
        [JsonProperty] public int fragments;
    }
}
