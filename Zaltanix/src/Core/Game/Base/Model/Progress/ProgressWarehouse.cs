/*
 * Progress dynamic models kept by id in a generic warehouse.
 */
namespace Zaltanix.Core.Game.Base.Model.Progress
{
    public class ProgressWarehouse : Zaltanix.Core.Game.Base.Warehouses.Warehouse<ProgressDynamicModel>
    {
    }
}
