using System;
using System.Collections.Generic;
using Zaltanix.ZombiesWar.Controllers;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay.Effects;
using Zaltanix.ZombiesWar.Gameplay.Sight;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Gameplay.Areas
{
    /// <summary>
    /// A circle (or sector of Angle degrees around its forward) of Radius that, once played, pulses
    /// TicksPerSecond times a second for Duration seconds: each pulse damages and heals the living
    /// characters inside through its appliers, which pick friends or enemies themselves. Stat
    /// modifiers are put on a character when it is first covered and taken off when it leaves or
    /// the area ends. A one-shot area pulses once, at its first tick, and still ends after Duration.
    /// </summary>
    public class Area : MonoBehaviour, ITickable, IFactionRelated, IDisposable
    {
        [Inject] private BattleController _battleController;

        private readonly HashSet<CharacterGameplayController> _modified = new HashSet<CharacterGameplayController>();
        private IFaction _faction;
        private IEntity _owner;
        private bool _isPlaying;
        private bool _pulsed;
        private float _elapsed;
        private float _sinceLastPulse;
        private Action _onFinish;

        public DamageEffectApplier DamageEffectApplier { get; private set; }
        public HealEffectApplier HealEffectApplier { get; private set; }
        public StatsModifiersApplier StatsEffectApplier { get; private set; }

        public float Radius { get; set; }
        public float Angle { get; set; }
        public float TicksPerSecond { get; set; }
        public float Duration { get; set; }
        public bool IsOneShot { get; set; }

        public EDamageType DamageType
        {
            get { return DamageEffectApplier.DamageType; }
            set { DamageEffectApplier.DamageType = value; }
        }

        /// <summary>
        /// Passed on to the damage and heal appliers as the source of their effects.
        /// </summary>
        public IEntity Owner
        {
            get { return _owner; }
            set { _owner = DamageEffectApplier.Owner = HealEffectApplier.Owner = value; }
        }

        public IFaction Faction
        {
            get { return _faction; }
            set { _faction = DamageEffectApplier.Faction = HealEffectApplier.Faction = StatsEffectApplier.Faction = value; }
        }

        /// <summary>
        /// Finds the appliers on this object or its children; safe to call again.
        /// </summary>
        public void Initialize()
        {
            DamageEffectApplier = GetComponentInChildren<DamageEffectApplier>(true);
            HealEffectApplier = GetComponentInChildren<HealEffectApplier>(true);
            StatsEffectApplier = GetComponentInChildren<StatsModifiersApplier>(true);
        }

        public void Play(Action onFinishAction = null)
        {
            RemoveModifiers();
            _onFinish = onFinishAction;
            _elapsed = 0;
            _pulsed = false;
            // The first tick pulses at once.
            _sinceLastPulse = float.PositiveInfinity;
            _isPlaying = true;
        }

        public void Tick(double networkTime, float deltaTime)
        {
            if (!_isPlaying)
                return;

            _elapsed += deltaTime;
            _sinceLastPulse += deltaTime;

            if (!(IsOneShot && _pulsed) && TicksPerSecond > 0 && _sinceLastPulse >= 1f / TicksPerSecond)
            {
                _sinceLastPulse = 0;
                _pulsed = true;
                Pulse();
            }

            if (_elapsed >= Duration)
                Finish();
        }

        private void Pulse()
        {
            foreach (var character in new List<CharacterGameplayController>(_battleController.Characters))
            {
                var covered = CharactersController.IsValid(character)
                    && FieldOfView.IsInSight(transform, character.transform.position, Radius, Angle);

                if (!covered)
                {
                    if (_modified.Remove(character))
                        StatsEffectApplier.Remove(character);
                    continue;
                }

                DamageEffectApplier.Apply(character);
                HealEffectApplier.Apply(character);
                if (_modified.Add(character))
                    StatsEffectApplier.Apply(character);
            }
        }

        private void Finish()
        {
            _isPlaying = false;
            RemoveModifiers();
            var onFinish = _onFinish;
            _onFinish = null;
            onFinish?.Invoke();
        }

        private void RemoveModifiers()
        {
            foreach (var character in _modified)
                StatsEffectApplier.Remove(character);
            _modified.Clear();
        }

        public void Dispose()
        {
            _isPlaying = false;
            _onFinish = null;
            RemoveModifiers();
        }
    }
}
