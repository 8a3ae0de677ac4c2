/*
 * Store of Building objects; adds nothing to Warehouse<Building>.
 */
using Zaltanix.Core.Game.Base.Warehouses;

namespace zaltanix.buildings {
    public class BuildingWarehouse : Warehouse<Building> {
    }
}
