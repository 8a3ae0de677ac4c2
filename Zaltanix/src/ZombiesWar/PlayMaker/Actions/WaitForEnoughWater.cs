/*
 * PlayMaker action that keeps its state active, checking every frame, until there is enough water.
 * In Specific mode it waits for one named card's cost; in Any mode it waits for any card in hand
 * plus an extra wait.
 */
using Zaltanix.ZombiesWar.Controllers.Battle;
using HutongGames.PlayMaker;
using UnityEngine;

namespace Zaltanix.ZombiesWar.PlayMaker.Actions
{
    [ActionCategory("Zaltanix/Battle")]
    public class WaitForEnoughWater : BattleAction
    {
        public enum EMode
        {
            Any,
            Specific
        }

        public EMode Mode;
        public FsmFloat AdditionalWait;
        public FsmString SpecificCardName;

        /// <summary>
        /// Seconds counted only during frames in which some card in hand is affordable; reset on
        /// each entry.
        /// </summary>
        float _timeElapsed;

        public WaitForEnoughWater()
        {
        }

        public override void OnEnter()
        {
            _timeElapsed = 0;
        }

        public override void OnUpdate()
        {
            switch (Mode) {
                case EMode.Specific: {
                    var card = BattleController.Characters.FindDefinition(SpecificCardName.Value);
                    // An unknown card name logs an error and finishes the state instead of
                    // waiting.
                    if(card == null) {
                        Debug.LogError($"No card named {SpecificCardName.Value} exists in the game.");
                        Finish();
                        break;
                    }
                    
                    if (!BattleController.Resources.HasWater(card.WaterCost)) {
                            return;
                        }
                    Finish();
                    break;
                }
                case EMode.Any: {
                    // Null slots and unaffordable cards are skipped, and at the first affordable
                    // card the frame's delta is added and the loop stops. With AdditionalWait 1,
                    // the state finishes after about one second of affordable frames, summed
                    // across gaps; when no card is affordable the timer does not advance.
                    foreach (var card in BattleController.Deck.CardsInHand) {
                        if (card == null) {
                            continue;
                        }

                        if (!BattleController.Resources.HasWater(card.WaterCost)) {
                            continue;
                        }

                        _timeElapsed += Time.deltaTime;
                        if (_timeElapsed >= AdditionalWait.Value) {
                            Finish();
                        }

                        return;
                    }
                    break;
                }
            }
        }
    }
}
