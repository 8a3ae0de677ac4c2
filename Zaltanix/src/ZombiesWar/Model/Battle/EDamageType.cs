/*
 * Kinds of damage an attack deals: melee, ranged or fire.
 */
namespace Zaltanix.ZombiesWar.Model.Battle
{
    public enum EDamageType
    {
        Melee,
        Ranged,
        Fire
    }
}
