namespace Zaltanix.Core.Game.Base.Model.Quests
{
    /// <summary>
    /// A player's quest joined with its template. Step indices past the template's arrays throw.
    /// </summary>
    public class Quest
    {
        private readonly QuestStaticModel _template;

        public Quest(QuestStaticModel template, QuestDynamicModel data)
        {
            _template = template;
        }

        public string Id => _template.id;

        public int GetTargetValue(int step)
        {
            return _template.targets[step];
        }

        public string GetResourceRewardId(int step)
        {
            return _template.reward_resources[step];
        }

        public int GetResourceRewardAmount(int step)
        {
            return _template.reward_amounts[step];
        }
    }
}
