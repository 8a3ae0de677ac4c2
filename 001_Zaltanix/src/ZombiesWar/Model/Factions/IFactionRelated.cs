namespace Zaltanix.ZombiesWar.Model.Factions
{
    public interface IFactionRelated
    {
        IFaction Faction { get; set; }
    }
}
