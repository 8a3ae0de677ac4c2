namespace Zaltanix.ZombiesWar.Gameplay.Effects
{
    /// <summary>
    /// An effect an Area puts on the characters it covers, and takes off when they leave.
    /// </summary>
    public interface IEffectApplier
    {
        void Apply(CharacterGameplayController character);
        void Remove(CharacterGameplayController character);
    }
}
