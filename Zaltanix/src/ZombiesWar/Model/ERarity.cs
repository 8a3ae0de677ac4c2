namespace Zaltanix.ZombiesWar.Model
{
    /// <summary>
    /// Ordered from most common to rarest.
    /// </summary>
    public enum ERarity
    {
        Common,
        Rare,
        Epic,
        Legendary
    }
}
