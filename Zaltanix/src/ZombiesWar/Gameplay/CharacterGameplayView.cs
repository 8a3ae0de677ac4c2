/*
 * A Unity component that presents one battle character. Initialize caches sibling and child
 * components. The view paints the faction colour onto colourable parts, drives animator parameters
 * for speed, attack and death, plays sounds, and updates the health bar when damage or healing
 * arrives. ApplyDamage and ApplyHeal ignore their amount and read Hp from Model, so the model must
 * already hold the new value when they run. Dependencies come through two Zenject inject methods,
 * and subclasses react through the OnDamaged, OnHealed, OnDeath and OnAttack hooks.
 */
using System;
using DG.Tweening;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombieWar.Model.Characters;
using Zaltanix.ZombiesWar.Utils;
using Zaltanix.ZombiesWar.Utils.Behaviours.Color;
using Zaltanix.ZombiesWar.Utils.Behaviours.Materials;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Controllers.Battle;
using UnityEngine;
using Zenject;
using Zaltanix.ZombiesWar.Controllers;
using Zaltanix.ZombiesWar.Gameplay.Health;
using Zaltanix.ZombiesWar.Gameplay.Attack;
using Zaltanix.ZombiesWar.Gameplay.Movement;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Gameplay.Characters;
using Zaltanix.ZombiesWar.Ui.Widgets;

namespace Zaltanix.ZombiesWar.Gameplay
{
    /// <summary>
    /// RequireComponent guarantees a Rigidbody, so Body is not null once Initialize has run.
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class CharacterGameplayView : MonoBehaviour, ICharacter
    {
        #region Editor

        [Header("References")]
        [SerializeField] private ParticleSystem _damagedParticles;
        [SerializeField] protected Animator animator;

        [Header("Attack Rotation")]
        [SerializeField] private Transform _rotationParentOverride;
        [SerializeField] private AttackRotationAxis _attackRotationAxis;

        [Header("Sounds")]
        [SerializeField] private string[] _spawnSounds;
        [SerializeField] private string[] _meleeDamagedSounds;
        [SerializeField] private string[] _rangedDamagedSounds;
        [SerializeField] private string[] _dieSounds;

        /// <summary>
        /// Each flag chooses whether the attack rotation follows the target along that axis or
        /// keeps the character's own coordinate.
        /// </summary>
        [Serializable]
        private struct AttackRotationAxis
        {
            public bool X;
            public bool Y;
            public bool Z;
        }

        #endregion Editor

        #region Variable Declarations

        private ResurrectionAnimationBinder _resurrectionAnimationBinder;
        private IFaction _faction;
        private CapsuleCollider _capsuleCollider;
        private BoxCollider _boxCollider;
        private IColorable[] _colorables;
        private MaterialFloatFlasher[] _materialFlashers;
        private AudioSystem _audioSystem;

        #endregion Variable Declarations

        #region Properties

        public CharacterGameplayModel Model { get; set; }
        /// <summary>
        /// Reads and writes Model.Id directly, so Model must be assigned before GUID is used.
        /// </summary>
        public int GUID { get { return Model.Id; } set { Model.Id = value; } }

        public IFaction Faction
        {
            get { return _faction; }
            // Setting the faction repaints at once, and this needs Initialize to have filled the
            // colourable list first.
            set
            {
                _faction = value;
                RefreshFactionColor(_faction);
            }
        }

        public Rigidbody Body { get; private set; }
        public IStatusAffectable Status { get; private set; }
        public IAttackPerformer AttackPerformer { get; private set; }
        public IMovable Movable { get; private set; }
        public IPathMovable PathMovable { get; private set; }
        public IEntity FinalObjective { get; set; }
        public IEntity Self { get { return this; } }
        public IHealthBar HealthBar { get; set; }
        public CharacterGameplayController Controller { get; private set; }
        public bool IsInitialized { get; private set; }
        /// <summary>
        /// These fields are protected and writable, so a subclass can point them at different
        /// parameter names in its own animator controller.
        /// </summary>
        protected string AnimatorVariableSpeed = "Speed";
        protected string AnimatorTriggerAttack = "Attack";
        protected string AnimatorTriggerDie = "Die";

        protected BattleController BattleController { get; private set; }

        #endregion Properties

        #region Unteractables

        /// <summary>
        /// Calling this twice is harmless because the second call returns early. It must run before
        /// the Faction setter, RefreshFactionColor or ApplyDamage, because those iterate
        /// _colorables and _materialFlashers, and both stay null until this method fills them.
        /// </summary>
        public void Initialize()
        {
            if (IsInitialized)
                return;

            Body = GetComponent<Rigidbody>();
            AttackPerformer = GetComponent<IAttackPerformer>();
            Controller = GetComponent<CharacterGameplayController>();
            Movable = GetComponent<IMovable>();
            PathMovable = GetComponent<IPathMovable>();
            _capsuleCollider = GetComponent<CapsuleCollider>();
            _boxCollider = GetComponent<BoxCollider>();
            _materialFlashers = GetComponentsInChildren<MaterialFloatFlasher>();
            // Passing true includes inactive children, so parts that are hidden now still get the
            // faction colour. The flasher lookup above omits it and finds only active children.
            _colorables = GetComponentsInChildren<IColorable>(true);
            _resurrectionAnimationBinder = GetComponentInChildren<ResurrectionAnimationBinder>();

            // Without an override, Attack turns the whole character transform toward its target.
            if (_rotationParentOverride == null)
                _rotationParentOverride = transform;

            IsInitialized = true;
        }

        public void RefreshFactionColor()
        {
            RefreshFactionColor(Model.Faction);
        }

        public void RefreshCollider()
        {
            // A capsule collider wins when both kinds exist. Its width and height are both set to
            // the diameter and its own height is ignored, so radius 0.5 gives 1 by 1.
            if (_capsuleCollider != null)
            {
                Model.ColliderWidth = _capsuleCollider.radius * 2;
                Model.ColliderHeight = _capsuleCollider.radius * 2;
            }
            else if (_boxCollider != null)
            {
                Model.ColliderWidth = _boxCollider.size.x;
                Model.ColliderHeight = _boxCollider.size.y;
            }
        }

        private void RefreshFactionColor(IFaction faction)
        {
            // A null faction paints every colourable white.
            var color = faction != null
                ? faction.Color
                : UnityEngine.Color.white;

            foreach (var colorable in _colorables)
                colorable.Paint(color);
        }

        public void Spawn()
        {
            // The length check skips empty sound lists, so no sound is requested when none is
            // configured.
            if (_spawnSounds.Length > 0)
                _audioSystem.Play(_spawnSounds.Random());
        }

        /// <summary>
        /// Zenject calls every method marked Inject, so both overloads run and fill MessageBus,
        /// BattleController and the audio system.
        /// </summary>
        [Inject]
        public void InjectDependencies(IMessageBus messageBus)
        {
            MessageBus = messageBus;
        }

        [Inject]
        public void InjectDependencies(BattleController battleController, AudioSystem audioSystem)
        {
            BattleController = battleController;
            _audioSystem = audioSystem;
        }

        public void RefreshAttackAnimationSpeed()
        {
            if (animator == null)
                return;

            var baseSpeed = Model.Stats.GetBase(EStat.AttackSpeed);
            var currentSpeed = Model.Stats.Get(EStat.AttackSpeed);
            // The multiplier is the current speed relative to the base speed. With a base of 1.0
            // and a current value of 1.5, attack animations play at 1.5 times normal speed.
            var speedMultiplier = currentSpeed / baseSpeed;

            animator.SetFloat("AttackSpeed", speedMultiplier);
        }

        public bool CheckCurrentAnimatorState(string nameToCheck)
        {
            if (animator == null)
                return false;

            // Checks only animator layer 0.
            return animator.GetCurrentAnimatorStateInfo(0).IsName(nameToCheck);
        }

        /// <summary>
        /// Clearing IsInitialized makes the next Initialize fetch every component again. An
        /// IAttackPerformer must be present, because it is disposed here without a null check.
        /// </summary>
        public void Dispose()
        {
            IsInitialized = false;
            AttackPerformer.Dispose();
        }

        #endregion Unteractables

        #region Modifiers

        internal void Stop()
        {
            if (animator != null)
                animator.SetFloat(AnimatorVariableSpeed, 0);
        }

        internal void Walking()
        {
            if (animator != null)
                animator.SetFloat(AnimatorVariableSpeed, Model.Velocity);
        }

        internal void ApplyDamage(float amount, EDamageType type)
        {
            HealthBar.RefreshValues(Model, true);

            // If Hp is still at or above MaxHp, for example after zero damage, the bar is hidden
            // and no hit sound plays. The flash, particles and OnDamaged still run.
            if (Model.Hp >= Model.MaxHp)
                HealthBar.Hide();
            else
            {
                HealthBar.Show();

                // Only Melee and Ranged have sound lists, so any other damage type plays no sound.
                switch (type)
                {
                    case EDamageType.Melee:
                        if (_meleeDamagedSounds.Length > 0)
                            _audioSystem.Play(_meleeDamagedSounds.Random());
                        break;

                    case EDamageType.Ranged:
                        if (_rangedDamagedSounds.Length > 0)
                            _audioSystem.Play(_rangedDamagedSounds.Random());
                        break;
                }
            }

            foreach (var flasher in _materialFlashers)
                flasher.Flash();

            if (_damagedParticles != null)
                _damagedParticles.Play(true);

            OnDamaged();
        }

        /// <summary>
        /// The amount is not used here. The health bar takes its values from the model.
        /// </summary>
        internal void ApplyHeal(float amount)
        {
            HealthBar.RefreshValues(Model, true);
            OnHealed();
        }

        internal void Attack(CharacterGameplayController target = null)
        {
            if (animator != null)
                animator.SetTrigger(AnimatorTriggerAttack);

            // With no target, only the animation trigger and OnAttack run, and the facing stays as
            // it is.
            if (target != null)
            {
                // Each axis that is not enabled keeps the character's own coordinate. With X and Z
                // on and Y off, a target at (5,2,3) seen from (0,0,0) gives a look point of
                // (5,0,3), so the character turns only around the vertical axis.
                var targetPosition = new Vector3(
                    _attackRotationAxis.X ? target.View.Body.position.x : this.transform.position.x,
                    _attackRotationAxis.Y ? target.View.Body.position.y : this.transform.position.y,
                    _attackRotationAxis.Z ? target.View.Body.position.z : this.transform.position.z);

                _rotationParentOverride.LookAt(targetPosition);
            }

            OnAttack();
        }

        internal void Die()
        {
            HealthBar.Hide();

            if (animator != null)
                animator.SetTrigger(AnimatorTriggerDie);

            if (_dieSounds.Length > 0)
                _audioSystem.Play(_dieSounds.Random());

            OnDeath();
        }

        public void Resurrect(Action onResurrected = null)
        {
            // Without a ResurrectionAnimationBinder in the children, nothing happens and
            // onResurrected is never invoked.
            if (_resurrectionAnimationBinder == null)
                return;

            _resurrectionAnimationBinder.Resurrect(onResurrected);
        }

        public void Pause()
        {
            if (animator == null)
                return;

            // A stopped animator holds its pose and state; Resume continues from the same frame.
            animator.speed = 0;
        }

        public void Resume()
        {
            if (animator == null)
                return;

            // Resume always sets the speed to 1, so any other speed the animator had before Pause
            // is not restored.
            animator.speed = 1;
        }

        #endregion Modifiers

        #region Observables

        public IMessageBus MessageBus { get; private set; }

        public bool IsSubscribed { get; private set; }

        /// <summary>
        /// Only sets the IsSubscribed flag, and repeated calls do nothing. UnSubscribe below
        /// mirrors this.
        /// </summary>
        public void Subscribe()
        {
            if (IsSubscribed)
                return;

            IsSubscribed = true;
        }

        public void UnSubscribe()
        {
            if (!IsSubscribed)
                return;

            IsSubscribed = false;
        }

        #endregion Observables

        #region Event Handlers

        /// <summary>
        /// Empty hooks for subclasses. Each one runs last in its matching method, after sounds,
        /// animation and health bar updates.
        /// </summary>
        protected virtual void OnHealed() { }
        protected virtual void OnDamaged() { }
        protected virtual void OnDeath() { }
        protected virtual void OnAttack() { }

        #endregion Event Handlers
    }
}
