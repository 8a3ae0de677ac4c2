/*
 * Statistics dynamic models kept by id in a generic warehouse.
 */
namespace Zaltanix.Core.Game.Base.Model.Statistics
{
    public class StatisticsWarehouse : Zaltanix.Core.Game.Base.Warehouses.Warehouse<StatisticsDynamicModel>
    {
    }
}
