/*
 * PlayMaker action that resumes the battle controller and finishes at once.
 */
namespace Zaltanix.ZombiesWar.PlayMaker.Actions
{
    [HutongGames.PlayMaker.ActionCategory("Zaltanix/Battle")]
    public class ResumeBattle : BattleAction
    {
        public ResumeBattle()
        {
        }

        public override void OnEnter()
        {
            BattleController.Resume();
            Finish();
        }
    }
}
