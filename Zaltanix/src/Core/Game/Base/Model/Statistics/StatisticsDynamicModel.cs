/*
 * Statistics dynamic model type; it declares no fields or methods.
 */
namespace Zaltanix.Core.Game.Base.Model.Statistics
{
    public class StatisticsDynamicModel
    {
    }
}
