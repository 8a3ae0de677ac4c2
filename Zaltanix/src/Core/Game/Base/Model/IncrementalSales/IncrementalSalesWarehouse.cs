/*
 * Incremental sale dynamic models kept by id in a generic warehouse.
 */
namespace Zaltanix.Core.Game.Base.Model.IncrementalSales
{
    public class IncrementalSalesWarehouse : Zaltanix.Core.Game.Base.Warehouses.Warehouse<IncrementalSaleDynamicModel>
    {
    }
}
