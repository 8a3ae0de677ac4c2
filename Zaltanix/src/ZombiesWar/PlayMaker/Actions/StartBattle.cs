/*
 * PlayMaker action that tells the battle controller to start the game, then finishes at once.
 */
namespace Zaltanix.ZombiesWar.PlayMaker.Actions
{
    [HutongGames.PlayMaker.ActionCategory("Zaltanix/Battle")]
    public class StartBattle : BattleAction
    {
        public StartBattle()
        {
        }

        public override void OnEnter()
        {
            BattleController.StartGame();
            Finish();
        }
    }
}
