/*
 * Dynamic data type of a quest group; it declares no members.
 */
namespace Zaltanix.Core.Game.Base.Model.Quests
{
    public class QuestGroupDynamicModel
    {
    }
}
