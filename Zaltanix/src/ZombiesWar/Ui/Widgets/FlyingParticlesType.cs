/*
 * Selects which particle set FlyingParticles moves: coins, gems or XP.
 */
namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    public enum FlyingParticlesType
    {
        COINS,
        GEMS,
        XP
    }
}
