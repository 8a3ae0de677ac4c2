using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Ui.Spells;

namespace Zaltanix.ZombiesWar.Model.Battle.Events
{
    /// <summary>
    /// A spell was cast. HasToConsumeResources is true only when the local player paid for it.
    /// </summary>
    public class SpellCastedEvent : IMessageBusEvent
    {
        public SpellGameplayController Spell { get; private set; }
        public bool HasToConsumeResources { get; private set; }

        public SpellCastedEvent(SpellGameplayController spell, bool hasToConsumeResources)
        {
            Spell = spell;
            HasToConsumeResources = hasToConsumeResources;
        }
    }
}
