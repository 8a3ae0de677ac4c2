/*
 * A one-shot area damage effect. Explode configures the required Area component as a full-circle
 * damage zone with the given damage, type and radius, turns off healing and stat effects, and
 * starts it. It then plays particles, a sound and a camera shake. Tick passes time on to the area.
 * Initialize must run before Explode or the Faction property, because _area stays null until then.
 * Dispose releases the area.
 */
using System;
using Zaltanix.ZombiesWar.Gameplay.Areas;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Core.Game;
using Zaltanix.ZombiesWar.Gameplay.Characters;
using Zaltanix.ZombiesWar.Utils;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using DG.Tweening;

using UnityEngine;
using Zenject;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Controllers.Battle;

namespace Zaltanix.ZombiesWar.Gameplay.Explosions
{
    /// <summary>
    /// One Initialize method satisfies both the project's IInitializable and Zenject's, and its
    /// early return makes a second call harmless.
    /// </summary>
    [RequireComponent(typeof(Area))]
    public class Explosion : MonoBehaviour, Zaltanix.ZombiesWar.Utils.Behaviours.IInitializable, IFactionRelated, IDisposable, Zenject.IInitializable
    {
        #region Editor

        public enum EType { Small, SmallWithSparks, Medium, Large }

        [Header("Parameters")]
        public EType Type;
        public float Duration;
        public float CameraShake;

        [Header("References")]
        [SerializeField] ParticleSystem _particles;

        [Header("Sound")]
        [SerializeField] private string[] _explosionSounds;

        #endregion Editor

        #region Properties

        public IFaction Faction { get { return _area.Faction; } set { _area.Faction = value; } }
        public bool IsInitialized { get; private set; }

        #endregion Properties

        #region Variable Declarations

        private Area _area;
        private AudioSystem _audioSystem;
        private BattleController _battleController;

        #endregion Variable Declarations

        #region Unteractables

        [Inject]
        public void InjectDependencies(BattleController battleController, AudioSystem audioSystem)
        {
            _audioSystem = audioSystem;
            _battleController = battleController;
        }

        public void Initialize()
        {
            if (IsInitialized)
                return;

            _area = GetComponent<Area>();
            _area.Initialize();

            IsInitialized = true;
        }

        public void Explode(IEntity source, float damage, EDamageType damageType, float radius, bool showGizmo = true, Action onFinishAction = null)
        {
            _area.Owner = source;
            // 360 degrees makes the area a full circle around the explosion point.
            _area.Angle = 360f;
            _area.DamageEffectApplier.Amount = damage;
            _area.DamageEffectApplier.DamageType = damageType;
            // Zero is below the healing threshold of 1, so the area's heal applier does nothing.
            _area.HealEffectApplier.Amount = 0;
            // Clearing both flags stops stat modifiers on friends and enemies alike.
            _area.StatsEffectApplier.AffectAllies = false;
            _area.StatsEffectApplier.AffectEnemies = false;
            _area.Duration = Duration;
            _area.TicksPerSecond = 1;
            _area.IsOneShot = true;
            _area.Radius = radius;
            _area.Initialize();
            _area.Play(onFinishAction);

            if (_particles != null)
                _particles.Play(true);

            _audioSystem.Play(_explosionSounds.Random());
            // DOTween shakes the player's camera for the explosion's Duration, with CameraShake as
            // the strength.
            _battleController.PlayerFaction.Camera.DOShakePosition(Duration, CameraShake);
        }

        public void Tick(double time, float deltaTime)
        {
            _area.Tick(time, deltaTime);
        }

        public void Dispose()
        {
            // Calling Dispose before Initialize does nothing. After Dispose, the next Initialize
            // fetches and initializes the area again.
            if (!IsInitialized)
                return;

            if (_area != null)
            {
                _area.Dispose();
            }

            IsInitialized = false;
        }

        #endregion Unteractables
    }
}
