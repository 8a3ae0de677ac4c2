/*
 * Provides PlayMaker actions that reach the analytics provider through Zenject method injection.
 * SendDesignEvent sends one design event named by its Name field, with its Categories, and
 * finishes at once.
 */
using Zaltanix.Core.Analytics;
using HutongGames.PlayMaker;
using Zenject;

namespace Zaltanix.ZombiesWar.PlayMaker.Actions
{
    public abstract class AnalyticsAction : FsmStateAction
    {
        /// <summary>
        /// Null until InjectDependencies has been called, so a subclass's OnEnter requires
        /// injection to have happened first.
        /// </summary>
        protected IAnalyticsProvider Analytics;

        protected AnalyticsAction()
        {
        }

        [Inject]
        public void InjectDependencies(IAnalyticsProvider analytics)
        {
            Analytics = analytics;
        }
    }

    [ActionCategory("Zaltanix/Analytics")]
    public class SendDesignEvent : AnalyticsAction
    {
        public string Name;
        public string[] Categories;

        public SendDesignEvent(): base()
        {
        }

        public override void OnEnter()
        {
            var designEvent = new DesignEvent(Name, null, Categories);
            Analytics.SendEvent(designEvent);

            Finish();
        }
    }
}
