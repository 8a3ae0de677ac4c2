/*
 * PlayMaker action that marks the deck as forced and stores the CardLibrary array reference as the
 * forced card list in BattleData.
 */
using HutongGames.PlayMaker;

namespace Zaltanix.ZombiesWar.PlayMaker.Actions {
    [ActionCategory("Zaltanix/Battle")]
    public class SetupDeck : BattleAction {
        public string[] CardLibrary;

        public SetupDeck()
        {
        }

        public override void OnEnter() {
            BattleData.IsDeckForced = true;
            BattleData.ForcedDeck = CardLibrary;

            Finish();
        }
    }
}
