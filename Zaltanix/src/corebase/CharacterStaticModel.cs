using Newtonsoft.Json;

namespace zaltanix.corebase {
    /// <summary>
    /// Character template; levels run from 0 to max_level.
    /// </summary>
    public class CharacterStaticModel {
        [JsonProperty] public readonly string id;
        [JsonProperty] public readonly int max_level;
    }
}
