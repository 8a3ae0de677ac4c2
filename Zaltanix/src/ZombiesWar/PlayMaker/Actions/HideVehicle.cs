/*
 * PlayMaker action that deactivates the chosen faction's main vehicle game object.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace Zaltanix.ZombiesWar.PlayMaker.Actions
{
    [ActionCategory("Zaltanix/Battle")]
    public class HideVehicle : BattleAction
    {
        public EFaction Faction;

        public HideVehicle()
        {
        }

        public override void OnEnter()
        {
            // Faction values other than Player and Enemy change nothing, but the state still
            // finishes.
            switch (Faction)
            {
                case EFaction.Player: BattleController.PlayerFaction.MainVehicle.gameObject.SetActive(false); break;
                case EFaction.Enemy: BattleController.EnemyFaction.MainVehicle.gameObject.SetActive(false); break;
            }
            Finish();
        }
    }
}
