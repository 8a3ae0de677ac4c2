/*
 * PlayMaker action that stores the vehicle turret type string for the player or enemy side in
 * BattleData; any other faction value changes nothing.
 */
using HutongGames.PlayMaker;

namespace Zaltanix.ZombiesWar.PlayMaker.Actions {
    [ActionCategory("Zaltanix/Battle")]
    public class SetVehicleTurretType : BattleAction {
        public FsmString TurretType;
        public EFaction Faction;

        public SetVehicleTurretType()
        {
        }

        public override void OnEnter() {
            switch (Faction) {
                case EFaction.Player:
                    BattleData.PlayerVehicleTurretType = TurretType.Value;
                    break;

                case EFaction.Enemy:
                    BattleData.EnemyVehicleTurretType = TurretType.Value;
                    break;
            }

            Finish();
        }
    }
}
