/*
 * JSON-saved state of one character, adding an id, current health and xp to the base dynamic
 * model.
 */
using Newtonsoft.Json;
using zaltanix.corebase;

namespace Zaltanix.ZombiesWar.Characters
{
    public class ZombiesWarCharacterDynamicModel : CharacterDynamicModel
    {
        [JsonProperty] public string id;
        [JsonProperty] public float current_health;
        [JsonProperty] public int xp;
    }
}
