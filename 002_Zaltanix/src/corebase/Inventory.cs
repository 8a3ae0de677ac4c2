using Zaltanix.Core.Game.Base.Warehouses;

namespace zaltanix.corebase {
    /// <summary>
    /// A player's inventory; its item uids resolve through the item warehouse it is given.
    /// </summary>
    public class Inventory {
        InventoryStaticModel _template;
        InventoryDynamicModel _data;
        ItemWarehouse _itemWarehouse;
        IGameDynamicModel _owner;

        public void Init(InventoryStaticModel template, InventoryDynamicModel data, ItemWarehouse itemWarehouse, IGameDynamicModel owner) {
            _template = template;
            _data = data;
            _itemWarehouse = itemWarehouse;
            _owner = owner;
        }
    }
}
