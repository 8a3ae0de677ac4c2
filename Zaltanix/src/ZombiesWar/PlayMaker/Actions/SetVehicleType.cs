/*
 * PlayMaker action that records the vehicle type string for the player or enemy side in
 * BattleData; other faction values leave both unchanged.
 */
using HutongGames.PlayMaker;

namespace Zaltanix.ZombiesWar.PlayMaker.Actions {
    [ActionCategory("Zaltanix/Battle")]
    public class SetVehicleType : BattleAction {
        public FsmString VehicleType;
        public EFaction Faction;

        public SetVehicleType()
        {
        }

        public override void OnEnter() {
            switch (Faction) {
                case EFaction.Player:
                    BattleData.PlayerVehicleType = VehicleType.Value;
                    break;

                case EFaction.Enemy:
                    BattleData.EnemyVehicleType = VehicleType.Value;
                    break;
            }

            Finish();
        }
    }
}
