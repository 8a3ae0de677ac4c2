/*
 * How one faction stands toward another: friendly, enemy or neutral.
 */
namespace Zaltanix.ZombiesWar.Model.Factions
{
    public enum EFactionRelationship
    {
        Friendly,
        Enemy,
        Neutral
    }
}
