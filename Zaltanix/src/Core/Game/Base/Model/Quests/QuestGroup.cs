/*
 * Quest group joined from its template and dynamic data; it holds no state.
 */
namespace Zaltanix.Core.Game.Base.Model.Quests
{
    public class QuestGroup
    {
        public QuestGroup(QuestGroupStaticModel template, QuestGroupDynamicModel data)
        {
        }
    }
}
