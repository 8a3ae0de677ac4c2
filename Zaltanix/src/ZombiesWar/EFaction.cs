namespace Zaltanix.ZombiesWar
{
    /// <summary>
    /// Side picked in the battle's PlayMaker actions: the local player or the enemy.
    /// </summary>
    public enum EFaction
    {
        Player,
        Enemy
    }
}
