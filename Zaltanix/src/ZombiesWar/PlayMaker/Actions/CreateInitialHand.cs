/*
 * PlayMaker action that creates the opening hand, then finishes either at once or when the
 * returned tween completes.
 */
using DG.Tweening;
using HutongGames.PlayMaker;

namespace Zaltanix.ZombiesWar.PlayMaker.Actions {
    [ActionCategory("Zaltanix/Battle")]
    public class CreateInitialHand : BattleAction {
        public FsmBool WaitForAnimation;

        public CreateInitialHand()
        {
        }

        public override void OnEnter() {
            var animator = BattleController.CreateInitialHand();

            // OnComplete hooks the returned tween, so the state stays active until that tween
            // ends.
            if (WaitForAnimation.Value) {
                animator.OnComplete(Finish);
            }
            else {
                Finish();
            }
        }
    }
}
