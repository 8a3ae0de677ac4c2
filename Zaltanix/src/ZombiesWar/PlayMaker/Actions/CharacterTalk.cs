/*
 * PlayMaker action that shows a character message through the battle menu and can optionally hold
 * the state until the message's duration has passed.
 */
using Zaltanix.ZombiesWar.Utils.Localization;
using DG.Tweening;
using HutongGames.PlayMaker;

namespace Zaltanix.ZombiesWar.PlayMaker.Actions {
    [ActionCategory("Zaltanix/Battle")]
    public class CharacterTalk : BattleAction {
        public FsmInt CharacterGUID;
        public FsmString MessageKey;
        public LocalizationSystem.ECategory Sheet;
        public FsmFloat Duration;
        public FsmBool WaitForHide;
        public FsmVector2 Offset;

        public CharacterTalk()
        {
        }

        public override void OnEnter() {
            // The sequence runs the talk callback first, then an optional interval equal to
            // Duration, then Finish. With WaitForHide set and Duration 3, the state finishes about
            // 3 seconds after entering; without it, the state finishes right after the talk call.
            var dotween = DOTween.Sequence();
            dotween.AppendCallback(() => BattleController.BattleMenu.MakeCharacterTalk(CharacterGUID.Value, MessageKey.Value, Sheet, Duration.Value, Offset.Value));
            if (WaitForHide.Value) {
                dotween.AppendInterval(Duration.Value);
            }
            dotween.AppendCallback(Finish);
            dotween.Play();
        }
    }
}
