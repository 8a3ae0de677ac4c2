/*
 * An empty marker interface: it declares no members at all.
 */
namespace Zaltanix.ZombiesWar.Model.Factions
{
    public interface IFactionRelated
    {
    }
}
