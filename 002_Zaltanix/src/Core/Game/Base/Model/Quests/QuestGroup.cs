namespace Zaltanix.Core.Game.Base.Model.Quests
{
    public class QuestGroup
    {
        private readonly QuestGroupStaticModel _template;
        private readonly QuestGroupDynamicModel _data;

        public QuestGroup(QuestGroupStaticModel template, QuestGroupDynamicModel data)
        {
            _template = template;
            _data = data;
        }
    }
}
