/*
 * Store of ChestModel objects; adds nothing to Warehouse<ChestModel>.
 */
using Zaltanix.Core.Game.Base.Warehouses;

namespace zaltanix.corebase {
    public class ChestWarehouse : Warehouse<ChestModel> {
    }
}
