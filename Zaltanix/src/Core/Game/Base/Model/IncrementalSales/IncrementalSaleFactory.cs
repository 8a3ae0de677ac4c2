namespace Zaltanix.Core.Game.Base.Model.IncrementalSales
{
    /// <summary>
    /// Injected into the dynamic model for incremental sales; the player data ships none.
    /// </summary>
    public class IncrementalSaleFactory
    {
    }
}
