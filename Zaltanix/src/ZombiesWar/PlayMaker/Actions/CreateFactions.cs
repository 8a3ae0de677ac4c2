/*
 * PlayMaker action that asks the battle controller to create the factions, then finishes in the
 * same call.
 */
namespace Zaltanix.ZombiesWar.PlayMaker.Actions
{
    [HutongGames.PlayMaker.ActionCategory("Zaltanix/Battle")]
    public class CreateFactions : BattleAction
    {
        public CreateFactions()
        {
        }

        public override void OnEnter()
        {
            BattleController.CreateFactions();
            Finish();
        }
    }
}
