/*
 * Empty interface that marks an IEntity as a character.
 */
namespace Zaltanix.ZombiesWar.Gameplay
{
    public interface ICharacter : IEntity
    {
    }
}
