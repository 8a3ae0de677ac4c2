/*
 * Drives one character's AI. Each frame it advances the field of view and the attack performer,
 * and at a fixed rate set by _ticksPerSecond it ticks the behavior tree. The public checks and
 * actions pick, test and chase targets, and attack them. Target choice scans FieldOfView.Entities,
 * drops invalid ones and friends, and keeps the nearest; the result stays in CurrentTarget until
 * it is replaced or cleared. Moves, attacks and resurrection are not applied locally but sent as
 * Photon RPCs to all clients, stamped with the network's NextSafeTime. Initialize must run before
 * Tick, because it binds the controller, model and attack performer.
 */
using System;
using BehaviorDesigner.Runtime;
using Zaltanix.ZombieWar.Model.Characters;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Controllers;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Gameplay.Attack;
using Zaltanix.ZombiesWar.Gameplay.Health;
using Zaltanix.ZombiesWar.Gameplay.Sight;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using UnityEngine;
using Zenject;

public class CharacterAIController : MonoBehaviour, ITickable, IDisposable
{
    /// <summary>
    /// Minimum gap in network time, in seconds, between two redirect checks in Chase.
    /// </summary>
    private const double TIME_STEP = 0.1;
    /// <summary>
    /// Serves two purposes: the interval between re-scans in CalculateNewTarget, and how long a
    /// target must be held before CanChangeTarget lets an out-of-range target be dropped.
    /// </summary>
    private const double TIME_NEXT_TARGET_STEP = 1;
    /// <summary>
    /// Grows every Tick and is reset only by FocusOn, and only when the target really changes.
    /// </summary>
    private float _timeSinceLastTargetChange = 0.0f;

    /// <summary>
    /// Reads through Controller, so it fails if Initialize has not run yet.
    /// </summary>
    public bool AmAlive => !Model.IsDead;

    [Header("References")]
    [SerializeField] protected BehaviorTree Tree;
    [SerializeField] protected FieldOfView FieldOfView;
    
    /// <summary>
    /// InjectDependencies below assigns this same field as well.
    /// </summary>
    [Inject] private BattleController _battleController;
    
    private IAttackPerformer _attackPerformer;
    private CharacterGameplayController Controller { get; set; }
    public CharacterGameplayModel Model => Controller.Model;
    public CharacterGameplayController CurrentTarget { get; private set; }

    [Header("Parameters")]
    [SerializeField] private float _ticksPerSecond = 10f;

    private float _tickDuration;
    private float _tickTimeElapsed;
    
    private double _lastChaseCalculation;
    /// <summary>
    /// Last destination Chase broadcast. Repeated calls with the same point send no RPC while the
    /// character is still walking.
    /// </summary>
    private Vector3 _lastSendedTargetPosition = Vector3.zero;

    private double _lastCharacterSearch = 0;
    /// <summary>
    /// Starting at -1 lets the timed branch of CalculateNewTarget pass as soon as Time.time is
    /// above zero.
    /// </summary>
    private double lastTargetCalculation = -1;

    [Inject]
    public void InjectDependencies(BattleController battleController)
    {
        _battleController = battleController;
    }

    public override string ToString()
    {
        return Controller.ToString();
    }

    public void Initialize(CharacterGameplayController controller, ZombiesWarCharacterStaticModel template)
    {
        Controller = controller;
        // Vision radius comes from the model's sight range, and the 360 angle makes the view cover
        // every direction.
        FieldOfView.Radius = Model.SightRange;
        FieldOfView.Angle =  360;

        // Searched on this object and its parents; Tick calls it with no null check, so one must
        // exist.
        _attackPerformer = GetComponentInParent<IAttackPerformer>();

        // Float division: 10 ticks per second gives 0.1 s. A rate of 0 gives infinity, and the
        // tree then never ticks.
        _tickDuration = 1/_ticksPerSecond;
        _tickTimeElapsed = 0;
    }

    public void Tick(double networkTime, float deltaTime)
    {
        FieldOfView.Tick(networkTime, deltaTime);
        _attackPerformer.Tick(networkTime, deltaTime);
        
        _tickTimeElapsed += deltaTime;
        _timeSinceLastTargetChange += deltaTime;
        // Elapsed time is reset to zero instead of having the duration subtracted, so leftover
        // time is lost. With 0.1 s duration and 0.07 s frames, the tree ticks every second frame,
        // at 0.14 s.
        if (_tickTimeElapsed >= _tickDuration) {
            BehaviorManager.instance.Tick(Tree);
            _tickTimeElapsed = 0;
        }
    }

    //FOCUS
    public void FocusOn(CharacterGameplayController target)
    {
        // Returning early keeps the change timer running, so time spent on one target keeps
        // counting toward CanChangeTarget.
        if (target == CurrentTarget)
        {
            return;
        }

        CurrentTarget = target;
        _timeSinceLastTargetChange = 0;
    }


    public void CleanFocus()
    {
        // The change timer is left as is.
        CurrentTarget = null;
    }

    //ACTIONS
    public void Attack()
    {
        // One time value does three jobs: the cooldown check, the recorded last attack time and
        // the RPC stamp. Every client therefore sees the same attack time.
        var attackTimeToSend = _battleController.Network.NextSafeTime;


        // On cooldown it returns before stopping movement. CurrentTarget is dereferenced below
        // with no check, so callers must make sure it is valid first.
        if (Model.CanAttack(attackTimeToSend) == false)
            return;

        Controller.Stop();

        Model.SetLastAttackTime( attackTimeToSend);
        
        var damage = CurrentTarget.Model.Hp - Model.Damage;

        // PhotonTargets.All includes the sender, so the local client also receives this attack
        // through the RPC.
        _battleController.Network.photonView.RPC("RPCCharacterAttack", PhotonTargets.All, Model.Id,
          CurrentTarget.Model.Id, damage, attackTimeToSend);
    }



    public bool IsCurrentTargetValid()
    {
        if(CharactersController.IsValid(CurrentTarget) == false)
        {
            return false;
        }

        return true;
    }

    public void ChaseCurrent()
    {
        ChaseTarget(CurrentTarget);
    }

    public void ChaseTarget(CharacterGameplayController target)
    {
        Chase(target.transform.position);
    }

    public void ChaseEnemyVehicle()
    {
        var enemyFaction = _battleController.Factions.FindEnemyFactionOf(Model.Faction.Id);
        // The result is used directly, so an enemy faction with a MainVehicle must exist.
        Chase(enemyFaction.MainVehicle.transform.position);
    }


    public void ChaseRivalDirection()
    {
        // Only x is taken from FinalTarget; y and z stay as they are. A character at (2,0,5) with
        // FinalTarget.x of 30 heads for (30,0,5).
        var rivalDirection = new Vector3(Model.FinalTarget.x, transform.position.y, transform.position.z);

        Chase(rivalDirection);
    }


    public void Chase(Vector3 targetToChase)
    {
        // Calls that come less than 0.1 s of network time after the last check are dropped, not
        // queued.
        var time = _battleController.Network.Time;

        if ((time - _lastChaseCalculation) > TIME_STEP)
        {
            _lastChaseCalculation = time;

            time = _battleController.Network.NextSafeTime;

            // The start point is predicted at the future send time, so every client begins the new
            // path from where the character will be then.
            var currentPosition = Model.GetPositionAt(time, this.transform.position);
            
            // The walking test makes the same destination resend after a Stop.
            if (_lastSendedTargetPosition != targetToChase || !Model.Walking)
            {
                _battleController.Network.photonView.RPC("RPCRedirectCharacter",
                    PhotonTargets.All,
                    Model.Id,
                    currentPosition,
                    targetToChase,
                    time);

                _lastSendedTargetPosition = targetToChase;
            }
        }
    }

    public void CalculateNewTarget()
    {
        // A target already in attack range is kept without a re-scan.
        if (IsCurrentTargetOnAttackRange())
        {
            return;
        }

        // Otherwise a re-scan happens at once if the target is gone, or else at most once per
        // second of Time.time.
        if ((IsCurrentTargetNullOrDead() || Time.time - lastTargetCalculation > TIME_NEXT_TARGET_STEP))
        {
            UpdateCurrentEnemyOnRange();
            lastTargetCalculation = Time.time;
        }
    }

    public CharacterGameplayController FindNewTarget()
    {
        var entities = FieldOfView.Entities;
        // The scan starts from CurrentTarget. A current target that has left the view or is not an
        // enemy is still returned unless a valid, closer non-friend is found.
        CharacterGameplayController target = CurrentTarget;

        foreach (var entity in entities)
        {
            if (entity == null)
            {
                continue;
            }

            var newTarget = entity;

            if (CharactersController.IsValid(newTarget) == false)
            {
                continue;
            }


            //Friends
            if (_battleController.Factions.AreFriends(newTarget.Model.Faction, Model.Faction))
            {
                continue;
            }

            // The first valid entity replaces an invalid candidate without any distance check.
            if (CharactersController.IsValid(target) == false)
            {
                target = newTarget;
                continue;
            }
            
            var currentDist = Vector3.Distance(transform.position, target.transform.position);
            var newDist = Vector3.Distance(transform.position, newTarget.transform.position);
            
            // For example, with the current target 5 away and the entity 3 away, the entity wins;
            // a tie keeps the earlier one.
            if (newDist < currentDist)
            {
                target = newTarget;
            }
        }

        return target;
    }

    public bool CanChangeTarget()
    {
        if (IsCurrentTargetNullOrDead())
        {
            return true;
        }

        //Curent target out of range
        if (!IsCurrentTargetOnAttackRange() && _timeSinceLastTargetChange >= TIME_NEXT_TARGET_STEP)
        {
            return true;
        }

        return false;
    }

    public bool IsCurrentTargetOnAttackRange()
    {
        if(CharactersController.IsValid(CurrentTarget) == false) return false;
        if (_battleController.Factions.AreEnemies(Model.Faction, CurrentTarget.Model.Faction) == false)
        {
            return false;
        }

        var distance = Vector3.Distance(CurrentTarget.transform.position, transform.position);

        // Distance runs centre to centre, so both half-widths are added. Attack range 1.5 with
        // widths 1 and 2 allows up to 3.0.
        if (distance > Model.AttackRange + Model.ColliderWidth / 2 + CurrentTarget.Model.ColliderWidth / 2)
        {
            return false;
        }

        return true;
    }

    public bool IsCurrentTargetOnVisionRange()
    {
        // Unlike the attack-range test, this has no faction check and adds no collider widths.
        if(CharactersController.IsValid(CurrentTarget) == false) return false;
        var distance = Vector3.Distance(CurrentTarget.transform.position, transform.position);

        if (distance > Model.SightRange)
        {
            return false;
        }

        return true;

    }

    protected bool UpdateCurrentEnemyOnRange()
    {
        // Focus is cleared only when this character is dead. If nothing valid is found, the
        // existing focus stays.
        if (Model.IsDead)
        {
            CleanFocus();
            return false;
        }

        var target = FindNewTarget();

        if (!CharactersController.IsValid(target))
        {
            return false;
        }

        FocusOn(target);
        return true;
    }

    internal void StartThinking()
    {
        Tree.enabled = true;
    }

    internal void StopThinking()
    {
        Tree.enabled = false;
    }

    public float GetAttackInterval()
    {
        return Model.AttackInterval;
    }

    internal bool IsCurrentTargetNullOrDead()
    {
        if (CharactersController.IsValid(CurrentTarget))
        {
            return false;
        }

        return true;
    }

    public void Dispose()
    {
        // The tree is disabled last, which requires Tree to be assigned.
        if (FieldOfView != null) FieldOfView.Dispose();

        CleanFocus();
        StopThinking();
    }

    public bool CheckActualAnimatorState(string checkName)
    {
        return Controller.View.CheckCurrentAnimatorState(checkName);
    }

    public void Resurrect()
    {
        int target_id = Model.Id; // fake target para retornar para si
        int caster = Model.Id;
        
        // Target and caster are both this character's id, with the shared send-time stamp.
        double nextSafeTime = _battleController.Network.NextSafeTime;

        _battleController.Network.photonView.RPC("RPCResurrectCharacter", PhotonTargets.All, target_id, caster, nextSafeTime);

    }

}
