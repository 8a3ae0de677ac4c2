namespace Zaltanix.ZombiesWar.Model.Factions
{
    /// <summary>
    /// The two sides of a battle; the value is the faction id.
    /// </summary>
    public enum EFactionSide
    {
        A = 0,
        B = 1
    }
}
