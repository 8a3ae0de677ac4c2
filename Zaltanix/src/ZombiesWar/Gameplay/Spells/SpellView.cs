/*
 * The world object of one spell, driven in stages. Bind stores the model, and Prepare puts the
 * object at the start and activates it. Cast begins a straight flight that Tick advances toward
 * the target. Execute then sets up the area from the model at the target and plays it. Bind must
 * come first, and Prepare must come before Execute because it finds the area's appliers.
 */
using System;
using UnityEngine;
using Zaltanix.ZombiesWar.Gameplay.Areas;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Model.Spells;

namespace Zaltanix.ZombiesWar.Gameplay.Spells
{
    /// <summary>
    /// A spell in the world: prepared at its start point, it travels to the target during the
    /// casting time, then its area pulses damage, heal and stat effects there.
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class SpellView : MonoBehaviour, IEntity
    {
        [SerializeField]
        private Area _area;

        private SpellGameplayModel _model;
        private float _castElapsed;
        private Action _onCastFinished;

        public int GUID => _model.GUID;
        public IFaction Faction => _model.Faction;
        /// <summary>
        /// Looks the Rigidbody up on each access; RequireComponent ensures one exists.
        /// </summary>
        public Rigidbody Body => GetComponent<Rigidbody>();

        public void Bind(SpellGameplayModel model)
        {
            _model = model;
        }

        public void Prepare()
        {
            transform.position = _model.InitialPosition;
            _area.Initialize();
            gameObject.SetActive(true);
        }

        public void Cast(Action onCastFinished)
        {
            // Resetting the elapsed time lets the same view be cast again.
            _castElapsed = 0;
            _onCastFinished = onCastFinished;
        }

        public void Execute(Action onExecuteFinished)
        {
            transform.position = _model.TargetPosition;
            _area.Radius = _model.Radius;
            // A 360-degree angle makes the area cover the full circle, whatever way the object
            // faces.
            _area.Angle = 360;
            _area.Duration = _model.Duration;
            _area.TicksPerSecond = _model.TicksPerSecond;
            _area.IsOneShot = _model.IsOneShot;
            _area.DamageType = _model.DamageType;
            _area.DamageEffectApplier.Amount = _model.DamageAmount;
            _area.HealEffectApplier.Amount = _model.HealAmount;
            // This view becomes the source of the area's damage and heal.
            _area.Owner = this;
            _area.Faction = _model.Faction;
            _area.Play(() =>
            {
                // The object is hidden before the callback runs.
                gameObject.SetActive(false);
                onExecuteFinished();
            });
        }

        /// <summary>
        /// While casting the spell moves in a straight line; a zero casting time arrives at once.
        /// </summary>
        public void Tick(double time, float deltaTime)
        {
            if (_onCastFinished != null)
            {
                _castElapsed += deltaTime;
                // With a casting time of 0.5 s, after 0.2 s progress is 0.4, so the spell is 40%
                // of the way; after 0.6 s it is clamped to 1.
                float progress = _model.CastingDuration > 0 ? Mathf.Clamp01(_castElapsed / _model.CastingDuration) : 1;
                transform.position = Vector3.Lerp(_model.InitialPosition, _model.TargetPosition, progress);
                if (progress >= 1)
                {
                    // The callback is cleared before it is invoked, so it fires only once and a
                    // new Cast made from inside it is kept.
                    var onCastFinished = _onCastFinished;
                    _onCastFinished = null;
                    onCastFinished();
                }
            }
            // The area is ticked every frame but does nothing until it is played.
            _area.Tick(time, deltaTime);
        }
    }
}
