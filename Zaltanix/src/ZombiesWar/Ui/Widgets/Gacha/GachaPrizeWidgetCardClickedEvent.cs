/*
 * Bus message naming the prize card the player tapped; Widget is set once, at construction.
 */
using Zaltanix.Messaging;

namespace Zaltanix.ZombiesWar.Ui.Widgets.Gacha
{
	public class GachaPrizeWidgetCardClickedEvent : IMessageBusEvent
	{
		public IGachaPrizeWidget Widget { get; private set; }

		public GachaPrizeWidgetCardClickedEvent(IGachaPrizeWidget widget)
		{
			Widget = widget;
		}
	}
}
