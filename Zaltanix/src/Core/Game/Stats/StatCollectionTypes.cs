using System;
using Zaltanix.ZombiesWar.Model;

namespace Zaltanix.Core.Game.Stats
{
    /// <summary>The stats a character sheet lists, in display order.</summary>
    public static class StatCollectionTypes
    {
        public static readonly EStat[] StatTypes = (EStat[])Enum.GetValues(typeof(EStat));
    }
}
