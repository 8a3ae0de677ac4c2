/*
 * Inventory object whose Init receives its template, player data, item warehouse and owning player
 * model.
 */
using Zaltanix.Core.Game.Base.Warehouses;

namespace zaltanix.corebase {
    public class Inventory {
        public void Init(InventoryStaticModel template, InventoryDynamicModel data, ItemWarehouse itemWarehouse, IGameDynamicModel owner) {
        }
    }
}
