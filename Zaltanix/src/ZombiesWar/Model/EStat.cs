/*
 * Character stats; GetStat reads AttackType from the template's damage type, the rest from
 * computed stats.
 */
namespace Zaltanix.ZombiesWar.Model
{
    public enum EStat
    {
        Health,
        Damage,
        AttackSpeed,
        AttackRange,
        SightRange,
        MovementSpeed,
        MeleeResistance,
        RangedResistance,
        FireResistance,
        AttackType,
        HordeCount
    }
}
