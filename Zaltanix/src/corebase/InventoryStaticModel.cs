/*
 * Inventory template type for the static data; declares no members of its own.
 */
namespace zaltanix.corebase {
    public class InventoryStaticModel {
    }
}
