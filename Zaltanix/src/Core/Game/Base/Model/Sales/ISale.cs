using System;

namespace Zaltanix.Core.Game.Base.Model.Sales
{
    public interface ISale
    {
        /// <summary>UTC time the sale ends.</summary>
        DateTime EndTime { get; }
    }
}
