/*
 * Dynamic model type of an incremental sale; it declares no members.
 */
namespace Zaltanix.Core.Game.Base.Model.IncrementalSales
{
    public class IncrementalSaleDynamicModel
    {
    }
}
