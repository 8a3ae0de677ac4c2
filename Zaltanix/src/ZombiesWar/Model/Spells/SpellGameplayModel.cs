/*
 * Represents one spell cast in battle. Its identity, start time, positions and faction are set in
 * the constructor. Phase flags are left for other code to set. Its stats are read live from the
 * character template, with per-level arrays indexed by Level, so Level must lie within every array
 * used.
 */
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.ZombiesWar.Model.Factions;
using Newtonsoft.Json;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Model.Spells
{
	public class SpellGameplayModel : Frameworks.MVC.IModel
	{
		public readonly ZombiesWarCharacterStaticModel Template;
		public readonly int Level;

		public SpellGameplayModel(int guid, ZombiesWarCharacterStaticModel template, int level, double startTime,
			Vector3 initialPosition, Vector3 targetPosition, IFaction faction)
		{
			GUID = guid;
			StartTime = startTime;
			InitialPosition = initialPosition;
			TargetPosition = targetPosition;
			Template = template;
			Level = level;
			Faction = faction;
		}

		public int GUID { get; private set; }

		/// <summary>
		/// String view of GUID; setting it parses the text and throws FormatException on
		/// non-numeric input.
		/// </summary>
		public string Id
		{
			get => GUID.ToString();
			set => GUID = int.Parse(value);
		}

		public double StartTime { get; private set; }

		public Vector3 InitialPosition { get; private set; }
		public Vector3 TargetPosition { get; private set; }

		public IFaction Faction { get; private set; }
		
		/// <summary>
		/// All phase flags start false; this class does not enforce any order among them.
		/// </summary>
		public bool IsPrepared;
		public bool IsCastingStarted;
		public bool IsCastingFinished;
		public bool IsExecuteStarted;
		public bool IsExecuteFinished;

		/// <summary>
		/// Casting duration always comes from the first template value, whatever the level.
		/// </summary>
		public float CastingDuration => Template.Values[0];
		public int HealAmount => Template.SpellHealAmount[Level];
		public float DamageAmount => Template.SpellDamageAmount[Level];
		public EDamageType DamageType => Template.DamageType;
		public float Radius => Template.SpellRadius[Level];
		public float Duration => Template.SpellDuration[Level];
		public float TicksPerSecond => Template.SpellTicksPerSecond[Level];

		public float MeleeResistanceBoost => Template.MeleeResistance[Level];
		public float RangedResistanceBoost => Template.RangedResistance[Level];
		public float FireResistanceBoost => Template.FireResistance[Level];
		public float AttackSpeedBoost => Template.AttackSpeed[Level];
		public float DamageBoost => Template.Damage[Level];
		public float HealthBoost => Template.HP[Level];
		/// <summary>
		/// Movement boost and one-shot come straight from the template with no per-level lookup.
		/// </summary>
		public float MovementSpeedBoost => Template.MovementSpeed;
		public bool IsOneShot => Template.IsOneShot;
	}
}
