/*
 * Item objects kept by id in the generic pending-then-resolve warehouse.
 */
namespace Zaltanix.Core.Game.Base.Warehouses
{
    public class ItemWarehouse : Warehouse<zaltanix.corebase.Item>
    {
    }
}
