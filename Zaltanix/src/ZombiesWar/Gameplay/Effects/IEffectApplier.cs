/*
 * Empty marker interface; it declares no members to implement.
 */
namespace Zaltanix.ZombiesWar.Gameplay.Effects
{
    public interface IEffectApplier
    {
    }
}
