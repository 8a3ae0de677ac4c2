namespace Zaltanix.ZombiesWar.Gameplay.Movement
{
    /// <summary>
    /// Marks a body that follows network path segments (CharacterGameplayController moves it).
    /// </summary>
    public interface IPathMovable
    {
    }
}
