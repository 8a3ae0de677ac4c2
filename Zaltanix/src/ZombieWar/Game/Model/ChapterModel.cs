using Newtonsoft.Json;

namespace Zaltanix.ZombieWar.Game.Model
{
    /// <summary>
    /// A single player chapter; locked chapters are listed after the unlocked ones.
    /// </summary>
    public class ChapterModel
    {
        [JsonProperty] public readonly string id;
        [JsonProperty] public readonly bool unlocked;
    }
}
