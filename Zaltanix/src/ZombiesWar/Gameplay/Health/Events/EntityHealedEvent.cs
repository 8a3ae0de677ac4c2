/*
 * Message-bus payload for one heal: target, source and amount, each set once in the constructor.
 */
using Zaltanix.Messaging;

namespace Zaltanix.ZombiesWar.Gameplay.Health.Events
{
    public class EntityHealedEvent : IMessageBusEvent
    {
        public EntityHealedEvent(IEntity target, IEntity source, float amount)
        {
            Target = target;
            Source = source;
            Amount = amount;
        }

        public IEntity Target { get; private set; }
        public IEntity Source { get; private set; }
        public float Amount { get; private set; }
    }
}
