namespace Zaltanix.ZombiesWar.Gameplay.Characters
{
    /// <summary>
    /// Marks a character that status effects (stun, slow...) can act on.
    /// </summary>
    public interface IStatusAffectable
    {
    }
}
