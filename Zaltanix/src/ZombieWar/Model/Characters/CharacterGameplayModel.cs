using System;
using System.Collections.Generic;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Factions;
using UnityEngine;

namespace Zaltanix.ZombieWar.Model.Characters
{
    /// <summary>
    /// State of one unit in battle: its template at its level, health, stats with modifiers, attack
    /// cooldown and the network-timed path segments it walks.
    /// </summary>
    public class CharacterGameplayModel
    {
        private readonly List<Segment> _segments = new List<Segment>();
        private double? _lastAttackTime;

        public CharacterGameplayModel(ZombiesWarCharacterStaticModel template, ZombiesWarCharacterDynamicModel instance)
        {
            Template = template;
            TemplateId = instance.templateId;
            Level = instance.level;

            Stats[EStat.Health].Base = At(template.HP);
            Stats[EStat.Damage].Base = At(template.Damage);
            Stats[EStat.AttackSpeed].Base = At(template.AttackSpeed);
            Stats[EStat.MeleeResistance].Base = At(template.MeleeResistance);
            Stats[EStat.RangedResistance].Base = At(template.RangedResistance);
            Stats[EStat.FireResistance].Base = At(template.FireResistance);
            Stats[EStat.AttackRange].Base = template.AttackRange;
            Stats[EStat.SightRange].Base = template.SightRange;
            Velocity = template.MovementSpeed;
            Hp = MaxHp;
        }

        public ZombiesWarCharacterStaticModel Template { get; private set; }
        public string TemplateId { get; private set; }
        public int Level { get; private set; }
        public int Id { get; set; }
        public IFaction Faction { get; set; }
        public Vector3 FinalTarget { get; set; }

        public StatCollection Stats { get; } = new StatCollection();

        public float Hp { get; set; }
        public float MaxHp => Stats.Get(EStat.Health);
        public float Damage => Stats.Get(EStat.Damage);
        public float AttackRange => Stats.Get(EStat.AttackRange);
        public float SightRange => Stats.Get(EStat.SightRange);

        /// <summary>
        /// Movement speed in units per second; setting it sets the stat's base value.
        /// </summary>
        public float Velocity
        {
            get => Stats.Get(EStat.MovementSpeed);
            set => Stats[EStat.MovementSpeed].Base = value;
        }

        /// <summary>
        /// Seconds between two attacks: 1 / attacks per second. A unit with no attack speed never
        /// attacks.
        /// </summary>
        public float AttackInterval
        {
            get
            {
                var speed = Stats.Get(EStat.AttackSpeed);
                return speed > 0 ? 1f / speed : float.PositiveInfinity;
            }
        }

        public float ColliderWidth { get; set; }
        public float ColliderHeight { get; set; }
        public bool Walking { get; set; }
        public bool IsDead { get; set; }

        public bool CanAttack(double time)
        {
            if (float.IsInfinity(AttackInterval))
                return false;

            return _lastAttackTime == null || time - _lastAttackTime.Value >= AttackInterval;
        }

        public void SetLastAttackTime(double time)
        {
            _lastAttackTime = time;
        }

        #region Path segments

        /// <summary>
        /// Adds a walk from position to target starting at startTime, kept in start time order. The
        /// walk heads straight to the target; direction is only the facing it was sent with.
        /// </summary>
        public void AddNewSegment(double startTime, Vector3 position, Vector3 direction, Vector3 target)
        {
            var segment = new Segment(startTime, position, target, Velocity);
            var index = _segments.FindIndex(s => s.StartTime > startTime);
            _segments.Insert(index < 0 ? _segments.Count : index, segment);
        }

        public Segment GetCurrentSegment()
        {
            return _segments.Count > 0 ? _segments[0] : null;
        }

        public Segment GetNextSegment()
        {
            return _segments.Count > 1 ? _segments[1] : null;
        }

        /// <summary>
        /// Drops the current segment, so the next one becomes current.
        /// </summary>
        public void InvalidateActualSegment()
        {
            if (_segments.Count > 0)
                _segments.RemoveAt(0);
        }

        public void ResetSegments(bool keepCurrent)
        {
            var current = GetCurrentSegment();
            _segments.Clear();
            if (keepCurrent && current != null)
                _segments.Add(current);
        }

        /// <summary>
        /// Where the unit is at time on the latest segment started by then; a unit that is not
        /// walking, or whose segments start later, stays at currentPosition.
        /// </summary>
        public Vector3 GetPositionAt(double time, Vector3 currentPosition)
        {
            if (!Walking)
                return currentPosition;

            var segment = _segments.FindLast(s => s.StartTime <= time);
            return segment != null ? segment.GetPositionAt(time) : currentPosition;
        }

        #endregion

        /// <summary>
        /// The value at this level; the last one past the array's end, 0 with no values.
        /// </summary>
        private float At(float[] perLevel)
        {
            if (perLevel == null || perLevel.Length == 0)
                return 0;

            return perLevel[Mathf.Clamp(Level, 0, perLevel.Length - 1)];
        }

        /// <summary>
        /// A straight walk from its start point to End at a fixed speed, from StartTime (network time).
        /// </summary>
        public class Segment
        {
            private readonly Vector3 _start;
            private readonly float _velocity;

            public Segment(double startTime, Vector3 start, Vector3 end, float velocity)
            {
                StartTime = startTime;
                _start = start;
                End = end;
                _velocity = velocity;
            }

            public double StartTime { get; private set; }
            public Vector3 End { get; private set; }

            /// <summary>
            /// Stops at End: speed 2 on a 3 unit segment reaches End 1.5 s after StartTime.
            /// </summary>
            public Vector3 GetPositionAt(double time)
            {
                var path = End - _start;
                var travelled = (float)Math.Max(0, time - StartTime) * _velocity;
                return _start + path.normalized * Mathf.Min(travelled, path.magnitude);
            }
        }

        /// <summary>
        /// The stats of a unit by type; a stat never set has base 0.
        /// </summary>
        public class StatCollection
        {
            private readonly Dictionary<EStat, Stat> _stats = new Dictionary<EStat, Stat>();

            public Stat this[EStat type]
            {
                get
                {
                    if (!_stats.TryGetValue(type, out var stat))
                        _stats[type] = stat = new Stat();
                    return stat;
                }
            }

            public float GetBase(EStat type) => this[type].Base;

            public float Get(EStat type) => this[type].GetTotal();
        }

        /// <summary>
        /// A base value with flat and percentage modifiers summed per source key. Percentages are
        /// fractions: base 10, +2 flat and +0.5 give (10 + 2) * 1.5 = 18.
        /// </summary>
        public class Stat
        {
            private readonly Dictionary<string, (float Flat, float Percentage)> _modifiers =
                new Dictionary<string, (float, float)>();

            public float Base { get; set; }

            public float GetTotal()
            {
                float flat = 0, percentage = 0;
                foreach (var modifier in _modifiers.Values)
                {
                    flat += modifier.Flat;
                    percentage += modifier.Percentage;
                }

                return (Base + flat) * (1 + percentage);
            }

            public void AddModifier(string key, float flat, float percentage)
            {
                _modifiers.TryGetValue(key, out var modifier);
                _modifiers[key] = (modifier.Flat + flat, modifier.Percentage + percentage);
            }

            /// <summary>
            /// Takes the amounts off the key's sum and drops the key once nothing is left.
            /// </summary>
            public void RemoveModifier(string key, float flat, float percentage)
            {
                if (!_modifiers.TryGetValue(key, out var modifier))
                    return;

                modifier = (modifier.Flat - flat, modifier.Percentage - percentage);
                if (Math.Abs(modifier.Flat) < 1e-5f && Math.Abs(modifier.Percentage) < 1e-5f)
                    _modifiers.Remove(key);
                else
                    _modifiers[key] = modifier;
            }
        }
    }
}
