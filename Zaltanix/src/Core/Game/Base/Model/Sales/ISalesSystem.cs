/*
 * Sales system interface with no members; Refresh exists on SalesSystem only.
 */
namespace Zaltanix.Core.Game.Base.Model.Sales
{
    public interface ISalesSystem
    {
    }
}
