/*
 * Message-bus payload for one damage hit: who was hit, by whom, how much and with which damage
 * type.
 */
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Model.Battle;

namespace Zaltanix.ZombiesWar.Gameplay.Health.Events
{
    public class EntityDamagedEvent : IMessageBusEvent
    {
        public EntityDamagedEvent(IEntity target, IEntity source, float amount, EDamageType type)
        {
            Target = target;
            Source = source;
            Amount = amount;
            Type = type;
        }

        public IEntity Target { get; private set; }
        public IEntity Source { get; private set; }
        /// <summary>
        /// The amount is stored as passed in, with no clamping.
        /// </summary>
        public float Amount { get; private set; }
        public EDamageType Type { get; private set; }
    }
}
