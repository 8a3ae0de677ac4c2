/*
 * Joins one character's data and presentation. The model holds HP, path segments and faction, the
 * view shows them, and the optional AI is driven from this controller's Tick. Initialize must run
 * first: it sets the model (which also feeds the view and renames the GameObject), places the
 * unit, applies level stats, prepares the view and health bar, spawns it, then initializes the AI.
 * Each Tick advances the AI and, while walking, moves the transform along the model's time-stamped
 * segments using network time. Damage and healing pass through virtual Pre/Pos hooks for
 * subclasses, and a locally owned character's death is announced over a Photon RPC.
 */
using System;
using Zaltanix.Messaging;
using Zaltanix.ZombieWar.Model.Characters;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay.Health.Events;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.ZombiesWar.Ui.Widgets;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Gameplay
{
    public class CharacterGameplayController : MonoBehaviour, IEquatable<CharacterGameplayController>, IDisposable
    {
        public CharacterGameplayView View;
        public CharacterAIController AI;
        protected BattleController BattleController;               
        protected IMessageBus MessageBus;
        
        public override string ToString()
        {
            if (Model == null) return "null";
            return $"{Model.Id} [{Model.TemplateId}]";
        }

        private CharacterGameplayModel _model;
        public CharacterGameplayModel Model
        {
            get => _model;
            // Each assignment, null included, is pushed to the view. The GameObject is renamed
            // only for a non-null model, so after Dispose it keeps its last name.
            set {
                _model = value;
                View.Model = value;
                if(value != null) name = value.Id.ToString();
            }
        }


        [Inject]
        public void InjectDependencies(
            BattleController battleController,
            IMessageBus messageBus)
        {
            BattleController = battleController;
            MessageBus = messageBus;
        }

        public void Initialize(
            ZombiesWarCharacterStaticModel template,
            CharacterGameplayModel model,
            Vector3 pos,
            Vector3 dir,
            HealthBar healthbar)
        {
            // The model is set before anything else, because ApplySettings, the view setup and the
            // AI all read it.
            Model = model;
            SetPositionAndDirection(pos, dir);
            // ApplySettings overwrites Hp with the template value for the level, so any Hp the
            // incoming model carried is replaced.
            ApplySettings(model.Level, template);

            View.Initialize();

            View.AttackPerformer.Owner = this;
            View.Faction = Model.Faction;
            
            View.RefreshFactionColor();
            View.RefreshCollider();
            View.RefreshAttackAnimationSpeed();

            SetHealthBar(healthbar);

            View.Spawn();

            // The AI is optional. It comes after the model is set, since its Initialize reads
            // Model.SightRange.
            if(AI != null) AI.Initialize(this, template);

            PosInitialize(template, model, pos, dir, healthbar);
        }

        protected virtual void PosInitialize(ZombiesWarCharacterStaticModel template, CharacterGameplayModel model, Vector3 pos, Vector3 dir, HealthBar healthbar)
        {

        }

        public void Tick(double networkTime, float deltaTime)
        {
            if (AI != null) AI.Tick(networkTime, deltaTime);

            // Movement runs only for a living, walking unit with positive velocity; otherwise the
            // transform is left where it is.
            if(Model.Walking == true && Model.IsDead == false && Model.Velocity > 0){
                CalculateActualPosition(networkTime, deltaTime);
            }


            PosTick(networkTime, deltaTime);
        }

        protected virtual void PosTick(double time, float deltaTime)
        {

        }

        public void Pause()
        {
            View.Pause();
        }

        public void Resume()
        {
            View.Resume();
        }
        
        private void CalculateActualPosition(double networkTime, float deltaTime)
        {
            var currentSegment = Model.GetCurrentSegment();
            
            if (currentSegment == null)
            {
                return;
            }
            
            // Before the segment's start time nothing moves, and the transform keeps its last
            // position.
            if (networkTime < currentSegment.StartTime)
            {
                return;
            }
            
            var nextSegment = Model.GetNextSegment();

            // Only the immediate next segment is checked in each call.
            if (nextSegment != null && nextSegment.StartTime <= networkTime)
            {
                currentSegment = nextSegment;
                Model.InvalidateActualSegment();
            }
            
            var currentPosition = currentSegment.GetPositionAt(networkTime);


            var destiny = currentSegment.End - currentPosition;
            // The unit stands where its segment puts it at this network time; at the segment end
            // it keeps its heading.
            transform.position = currentPosition;
            if (destiny == Vector3.zero)
            {
                return;
            }

            var rotation = Quaternion.LookRotation(destiny);
            // Quaternion.Lerp clamps its factor. At 60 fps, 12*deltaTime is 0.2, so the unit turns
            // a fifth of the remaining angle each frame.
            transform.rotation = Quaternion.Lerp(transform.rotation, rotation, 12f * deltaTime);
        }

        public Vector3 GetPositionAt(double networkTime)
        {
            // The current transform position is passed to the model alongside the time.
            return Model.GetPositionAt(networkTime, transform.position);
        }

        public void Attack(CharacterGameplayController target, float damage)
        {
            PreAttack(target, damage);

            // Movement is halted before the attack is performed, so the unit does not walk while
            // attacking.
            Stop();

            View.AttackPerformer.PerformAttack(target, damage);

            PosAttack(target, damage);
        }

        protected virtual void PreAttack(CharacterGameplayController target, float damage)
        {

        }

        protected virtual void PosAttack(CharacterGameplayController target, float damage)
        {

        }

        /// <summary>
        /// Returns true only when this hit kills a locally owned character. It returns false for a
        /// missing model or view, an already dead unit, a survivor or a remote faction.
        /// </summary>
        public bool ApplyDamage(IEntity source, float amount, EDamageType type)
        {
            if (Model == null)
            {
                return false;
            }

            if (View == null)
            {
                return false;
            }
            
            if (Model.IsDead)
            {
                return false;
            }

            amount = PreApplyDamage(amount, type);
            
            var finalDamage = CalculateFinalDamage(amount, type);
            Model.Hp = Model.Hp - finalDamage;

            View.ApplyDamage(finalDamage, type);
            
            BattleController.VisualEffects.ShowDamageNumber(this, finalDamage, type);
            // The event carries the amount after PreApplyDamage but before resistance, while Hp,
            // the view and the damage number use finalDamage.
            MessageBus.Notify(new EntityDamagedEvent(View, source, amount, type));

            PosApplyDamage(amount, type);

            // Only a non-remote faction marks death and sends the RPC. A remote character can
            // reach zero Hp here without being set dead.
            if (Model.Hp <= 0 && Model.Faction.IsRemote == false)
            {
                Model.IsDead = true;
                return OnNoHealth();
            }

            return false;
        }

        protected virtual float PreApplyDamage(float amount, EDamageType damageType)
        {
            return amount;
        }

        protected virtual void PosApplyDamage(float amount, EDamageType damageType)
        {

        }

        protected virtual bool OnNoHealth()
        {
            // The death is broadcast to all clients, including this one, stamped with
            // NextSafeTime.
            BattleController.Network.photonView.RPC("RPCCharacterDeath", PhotonTargets.All, Model.Id, 0, BattleController.Network.NextSafeTime);
            return true;
        }

        public virtual bool Resurrect()
        {
            // By default resurrection is refused; subclasses can override this.
            return false;
        }
        
        public void ApplyHeal(IEntity source, float amount)
        {
            if (Model == null)
            {
                return;
            }

            if (View == null)
            {
                return;
            }
            
            if (Model.IsDead)
            {
                return;
            }

            amount = PreHealDamage(amount);

            // Hp is clamped but the reported amount is not. With MaxHp 100, Hp 90 and a heal of
            // 20, Hp becomes 100, yet the view, event and number all show 20.
            Model.Hp = Mathf.Clamp(Model.Hp + amount, 0, Model.MaxHp);
            
            View.ApplyHeal(amount);

            MessageBus.Notify(new EntityHealedEvent(View, source, amount));

            BattleController.VisualEffects.ShowHealNumber(this, amount);

            PosHealDamage(amount);
        }

        protected virtual float PreHealDamage(float amount)
        {
            return amount;
        }

        protected virtual void PosHealDamage(float amount)
        {

        }


        public void LookAt(Vector3 point)
        {
            View.Movable.LookAt(point);
        }

        private void SetHealthBar(IHealthBar healthBar)
        {
            // The bar is bound and stored on the view before it reads its first values from the
            // model.
            healthBar.BindTo(View);
            View.HealthBar = healthBar;
            healthBar.RefreshValues(Model, false);
        }

        public void StartThinking()
        {
            AI.StartThinking();
        }

        public void StopThinking()
        {
            AI.StopThinking();
        }


        public void Stop()
        {
            Model.Walking = false;
            Model.ResetSegments(false);
            View.Stop();
        }


        public void Walk(double startTime, Vector3 position, Vector3 direction, Vector3 target)
        {
            Model.Walking = true;
            // Segments are appended here; only Stop resets them.
            Model.AddNewSegment(startTime, position, direction, target);
            View.Walking();
        }

        internal void SetPositionAndDirection(Vector3 position, Vector3 direction)
        {
            transform.rotation = Quaternion.LookRotation(direction);
            transform.position = position;
        }

        public void ApplySettings(int level, ZombiesWarCharacterStaticModel template)
        {
            // Example: level 12 with max_level 10 becomes 10 and reads HP[10], so HP must have
            // max_level+1 entries.
            level = Mathf.Clamp(level, 0, template.max_level);
            Model.Velocity = template.MovementSpeed;
            Model.Hp = template.HP[level];
            
            PosApplySettings(level, template);
        }

        protected virtual void PosApplySettings(int level, ZombiesWarCharacterStaticModel template)
        {

        }

        internal void Die()
        {
            // Local only: no RPC is sent here, unlike the death path in ApplyDamage.
            Model.IsDead = true;
            View.Die();

            PosDead();
        }

        protected virtual void PosDead() { }


        public bool Equals(CharacterGameplayController other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Both sides must have a model, since _model.Id is read without a null check.
            return base.Equals(other) && Equals(_model.Id, other._model.Id);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((CharacterGameplayController) obj);
        }

        public override int GetHashCode()
        {
            return (base.GetHashCode() * 397) ^ (_model != null ? _model.GetHashCode() : 0);
        }

        #region Formule

        private float CalculateFinalDamage(float amount, EDamageType type)
        {
            var resistance = 0f;

            switch (type)
            {
                case EDamageType.Ranged:
                    resistance = Model.Stats[EStat.RangedResistance].GetTotal();
                    break;
                case EDamageType.Melee:
                    resistance = Model.Stats[EStat.MeleeResistance].GetTotal();
                    break;
                case EDamageType.Fire:
                    resistance = Model.Stats[EStat.FireResistance].GetTotal();
                    break;
            }

            // Resistance acts as a fraction: 50 damage with 0.2 resistance gives 40. Resistance of
            // 1 or more gives 0, and any type not listed takes full damage.
            var resistanceAmount = resistance * amount;
            return Mathf.Max(0, amount - resistanceAmount);
        }


        #endregion

        #region IDisposable

        public void Dispose()
        {
            // The hook runs while Model and View are still set. Setting Model to null last also
            // clears View.Model through the setter.
            PreDispose();
            
            View.Dispose();
            if (AI != null) AI.Dispose();
            Model = null;
        }

        protected virtual void PreDispose()
        {

        }
        #endregion
    }
}
