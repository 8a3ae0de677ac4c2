/*
 * Player dynamic models kept by id in the generic pending-then-resolve warehouse.
 */
namespace Zaltanix.Core.Game.Base.Warehouses
{
    public class PlayerWarehouse : Warehouse<zaltanix.corebase.PlayerDynamicModel>
    {
    }
}
