/*
 * PlayMaker action that tells the battle controller to finish the game, then finishes the state at
 * once.
 */
namespace Zaltanix.ZombiesWar.PlayMaker.Actions
{
    [HutongGames.PlayMaker.ActionCategory("Zaltanix/Battle")]
    public class FinishBattle : BattleAction
    {
        public FinishBattle()
        {
        }

        public override void OnEnter()
        {
            BattleController.FinishGame();
            Finish();
        }
    }
}
