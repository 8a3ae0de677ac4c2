/*
 * PlayMaker action that finds the scene's BattleMenuAnimator, plays its top-area show tween, and
 * finishes when that tween completes.
 */
using Zaltanix.ZombiesWar.Ui.Menus;
using DG.Tweening;
using HutongGames.PlayMaker;
using UnityEngine;

namespace Zaltanix.ZombiesWar.PlayMaker.Actions {
    [ActionCategory("Zaltanix/Battle")]
    public class ShowTopUi : BattleAction {
        public override void OnEnter() {
            var menuAnimator = Object.FindObjectOfType<BattleMenuAnimator>();
            menuAnimator.ShowTopArea()
                .OnComplete(Finish);
        }
    }
}
