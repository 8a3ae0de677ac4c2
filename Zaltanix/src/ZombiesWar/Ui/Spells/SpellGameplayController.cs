/*
 * Drives a spell through preparing, casting and executing, forwarding each step to its view and
 * recording each stage on its model. BindTo must come first, since every other method uses Model
 * and View.
 */
using Zaltanix.ZombiesWar.Gameplay.Spells;
using Zaltanix.ZombiesWar.Model.Spells;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Ui.Spells
{
    public class SpellGameplayController : MonoBehaviour
    {
        #region PROPERTIES

        public SpellGameplayModel Model { get; private set; }

        public SpellView View { get; private set; }

        #endregion

        #region BINDING

        public void BindTo(SpellGameplayModel model, SpellView view)
        {
            Model = model;
            View = view;
        }

        #endregion

        #region CASTING

        public void PrepareToCast()
        {
            Model.IsPrepared = true;
            View.Prepare();
        }

        public void Cast()
        {
            Model.IsCastingStarted = true;
            // When the view finishes casting, the model is marked and execution starts at once, so
            // Execute need not be called separately.
            View.Cast(() =>
            {
                Model.IsCastingFinished = true;
                Execute();
            });
        }

        public void Execute()
        {
            Model.IsExecuteStarted = true;
            View.Execute(() =>
            {
                Model.IsExecuteFinished = true;
            });
        }
        #endregion

        #region TICK

        public void Tick(double time, float deltaTime)
        {
            View.Tick(time, deltaTime);
        }
        #endregion
    }
}
