/*
 * PlayMaker action that sets whether each of the four hand slots can be used. Slot1 to Slot4 map
 * to indices 0 to 3; true unlocks a slot and false locks it.
 */
using HutongGames.PlayMaker;

namespace Zaltanix.ZombiesWar.PlayMaker.Actions {
    [ActionCategory("Zaltanix/Battle")]
    public class SetInteractableCardsInHand : BattleAction {
        public FsmBool Slot1;
        public FsmBool Slot2;
        public FsmBool Slot3;
        public FsmBool Slot4;

        public SetInteractableCardsInHand()
        {
        }

        /// <summary>
        /// All four slots are set on every entry, so a slot meant to stay as it is must still be
        /// given its current value. Locking passes true as the second argument in each case.
        /// </summary>
        public override void OnEnter() {
            if (Slot1.Value) {
                BattleController.Deck.UnlockCardSlot(0);
            }
            else {
                BattleController.Deck.LockCardSlot(0, true);
            }

            if (Slot2.Value) {
                BattleController.Deck.UnlockCardSlot(1);
            }
            else {
                BattleController.Deck.LockCardSlot(1, true);
            }

            if (Slot3.Value) {
                BattleController.Deck.UnlockCardSlot(2);
            }
            else {
                BattleController.Deck.LockCardSlot(2, true);
            }

            if (Slot4.Value) {
                BattleController.Deck.UnlockCardSlot(3);
            }
            else {
                BattleController.Deck.LockCardSlot(3, true);
            }

            Finish();
        }
    }
}
