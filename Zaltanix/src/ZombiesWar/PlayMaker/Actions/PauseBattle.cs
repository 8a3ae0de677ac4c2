/*
 * PlayMaker action that pauses the battle controller and finishes at once.
 */
namespace Zaltanix.ZombiesWar.PlayMaker.Actions
{
    [HutongGames.PlayMaker.ActionCategory("Zaltanix/Battle")]
    public class PauseBattle : BattleAction
    {
        public PauseBattle()
        {
        }

        public override void OnEnter()
        {
            BattleController.Pause();
            Finish();
        }
    }
}
