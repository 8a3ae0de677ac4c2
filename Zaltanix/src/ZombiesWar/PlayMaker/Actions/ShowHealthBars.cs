/*
 * PlayMaker action that asks the battle controller to show health bars, then finishes at once.
 */
using HutongGames.PlayMaker;

namespace Zaltanix.ZombiesWar.PlayMaker.Actions
{
    [ActionCategory("Zaltanix/Battle")]
    public class ShowHealthBars : BattleAction
    {
        public ShowHealthBars()
        {
        }

        public override void OnEnter()
        {
            BattleController.ShowHealthBars();
            Finish();
        }
    }
}
