/*
 * PlayMaker action that stores InitialDraw as the forced initial shuffle in BattleData and leaves
 * IsDeckForced untouched.
 */
using HutongGames.PlayMaker;

namespace Zaltanix.ZombiesWar.PlayMaker.Actions {
    [ActionCategory("Zaltanix/Battle")]
    public class SetupInitialCardDraw : BattleAction {
        public string[] InitialDraw;

        public SetupInitialCardDraw()
        {
        }

        public override void OnEnter() {
            BattleData.ForcedDeckInitialShuffle = InitialDraw;
            Finish();
        }
    }
}
