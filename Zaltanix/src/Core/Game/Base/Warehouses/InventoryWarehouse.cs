/*
 * Inventory objects kept by id in the generic pending-then-resolve warehouse.
 */
namespace Zaltanix.Core.Game.Base.Warehouses
{
    public class InventoryWarehouse : Warehouse<zaltanix.corebase.Inventory>
    {
    }
}
