/*
 * Arena templates kept by id under the generic warehouse's pending rules.
 */
using Zaltanix.Core.Game.Base.Warehouses;

namespace Zaltanix.Core.Game.Arenas
{
    public class ArenasWarehouse : Warehouse<ArenaStaticModel>
    {
    }
}
