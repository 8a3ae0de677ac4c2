/*
 * Contract for a component that performs a character's attacks and is ticked over time.
 */
using Zaltanix.ZombiesWar.Utils.Behaviours;

namespace Zaltanix.ZombiesWar.Gameplay.Attack
{
    public interface IAttackPerformer : ITickable
    {
        CharacterGameplayController Owner { get; set; }
        void PerformAttack(CharacterGameplayController target, float damage);
        void Dispose();
    }
}
