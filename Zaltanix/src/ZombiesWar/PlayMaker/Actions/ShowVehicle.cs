/*
 * PlayMaker action that activates the chosen faction's main vehicle game object.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace Zaltanix.ZombiesWar.PlayMaker.Actions {
    [ActionCategory("Zaltanix/Battle")]
    public class ShowVehicle : BattleAction {
        public EFaction Faction;

        public ShowVehicle()
        {
        }

        public override void OnEnter() {
            // Faction values other than Player and Enemy activate nothing, but the state still
            // finishes.
            switch (Faction) {
                case EFaction.Player: BattleController.PlayerFaction.MainVehicle.gameObject.SetActive(true); break;
                case EFaction.Enemy: BattleController.EnemyFaction.MainVehicle.gameObject.SetActive(true); break;
            }
            Finish();
        }
    }
}
