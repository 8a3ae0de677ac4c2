using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Gameplay;

namespace Zaltanix.ZombiesWar.Model.Battle.Events
{
    /// <summary>
    /// A unit entered the battle. HasToConsumeResources is true only when the local player paid for it.
    /// </summary>
    public class CharacterDeployedEvent : IMessageBusEvent
    {
        public CharacterGameplayController Character { get; private set; }
        public bool HasToConsumeResources { get; private set; }

        public CharacterDeployedEvent(CharacterGameplayController character, bool hasToConsumeResources)
        {
            Character = character;
            HasToConsumeResources = hasToConsumeResources;
        }
    }
}
