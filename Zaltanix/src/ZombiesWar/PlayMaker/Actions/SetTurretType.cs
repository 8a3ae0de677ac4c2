/*
 * PlayMaker action that records the turret type string for the player or enemy side in BattleData;
 * other faction values leave both unchanged.
 */
using HutongGames.PlayMaker;

namespace Zaltanix.ZombiesWar.PlayMaker.Actions {
    [ActionCategory("Zaltanix/Battle")]
    public class SetTurretType : BattleAction {
        public FsmString TurretType;
        public EFaction Faction;

        public SetTurretType()
        {
        }

        public override void OnEnter() {
            switch (Faction) {
                case EFaction.Player:
                    BattleData.PlayerTurretsType = TurretType.Value;
                    break;

                case EFaction.Enemy:
                    BattleData.EnemyTurretsType = TurretType.Value;
                    break;
            }

            Finish();
        }
    }
}
