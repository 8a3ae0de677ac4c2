using System;
using Newtonsoft.Json;

namespace Zaltanix.Core.Game.Base.Model.Sales
{
    /// <summary>
    /// A sale offered to the player, as its player data lists it.
    /// </summary>
    public class SaleDynamicModel : ISale
    {
        [JsonProperty("end_time")] public DateTime EndTime { get; private set; }
    }
}
