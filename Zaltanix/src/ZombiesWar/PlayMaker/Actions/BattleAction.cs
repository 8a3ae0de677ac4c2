/*
 * Base for battle FSM actions; it gives subclasses the battle controller and battle data through
 * Zenject method injection.
 */
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay;
using HutongGames.PlayMaker;
using Zenject;

namespace Zaltanix.ZombiesWar.PlayMaker.Actions
{
    [ActionCategory("Zaltanix/Battle")]
    public abstract class BattleAction : FsmStateAction
    {
        protected BattleController BattleController;
        protected BattleData BattleData;

        protected BattleAction()
        {
        }

        /// <summary>
        /// Both fields stay null until this method is called, so every subclass's OnEnter depends
        /// on the action having been injected.
        /// </summary>
        [Inject]
        public void InjectDependencies(BattleController battleController, BattleData battleData)
        {
            BattleController = battleController;
            BattleData = battleData;
        }
    }
}
