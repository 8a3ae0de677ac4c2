/*
 * Quest groups kept by id in a generic warehouse with pending registration.
 */
using Zaltanix.Core.Game.Base.Warehouses;

namespace Zaltanix.Core.Game.Base.Model.Quests
{
    public class QuestsGroupsWarehouse : Warehouse<QuestGroup>
    {
    }
}
