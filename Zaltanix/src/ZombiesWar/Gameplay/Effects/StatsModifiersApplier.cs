/*
 * Adds and removes stat modifiers on characters. Apply adds each configured flat and percentage
 * amount under a key built from the faction id and the object's name. Remove takes the same
 * amounts off under the same key. Both then refresh the attack animation speed. Because the key
 * and amounts are recomputed on every call, Faction, name and Effects must be the same at Remove
 * as they were at Apply.
 */
using System;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Model.Factions;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Gameplay.Effects
{
    public class StatsModifiersApplier : MonoBehaviour, IEffectApplier, IFactionRelated
    {
        #region Editor

        [Serializable]
        public struct StatEffectSetting
        {
            public EStat Stat;
            public float FlatAmount;
            public float PercentageAmount;
        }

        public bool AffectAllies;
        public bool AffectEnemies;

        public StatEffectSetting[] Effects;

        #endregion Editor

        #region Variable Declarations

        private BattleController _battleController;

        #endregion Variable Declarations

        #region Properties

        /// <summary>
        /// A faction id of "1" and an object named "Aura" give the key "1_Aura". Two appliers with
        /// the same name and faction share that key. Faction must not be null.
        /// </summary>
        public string GUID { get { return Faction.Id + "_" + name; } }
        public IFaction Faction { get; set; }
        public float Amount { get; set; }

        #endregion Properties

        #region Unteractables

        [Inject]
        public void InjectDependencies(BattleController battleController)
        {
            _battleController = battleController;
        }

        #endregion Unteractables

        #region Modifiers

        public void Apply(CharacterGameplayController character)
        {
            if (!IsValidTarget(character))
                return;

            foreach (var effect in Effects)
            {
                character.Model.Stats[effect.Stat].AddModifier(GUID, effect.FlatAmount, effect.PercentageAmount);
            }

            // This runs after the stats change, so the animation multiplier reflects the new
            // AttackSpeed.
            character.View.RefreshAttackAnimationSpeed();
        }

        public void Remove(CharacterGameplayController character)
        {
            // Remove runs the same checks as Apply, so a character that has died or changed
            // standing since Apply keeps its modifiers.
            if (!IsValidTarget(character))
                return;

            foreach (var effect in Effects)
            {
                character.Model.Stats[effect.Stat].RemoveModifier(GUID, effect.FlatAmount, effect.PercentageAmount);
            }

            character.View.RefreshAttackAnimationSpeed();
        }

        #endregion Modifiers

        #region Helpers

        public bool IsValidTarget(CharacterGameplayController character)
        {
            if (character == null)
                return false;

            if (character.Model == null)
                return false;

            if (character.Model.IsDead)
                return false;

            // A faction that is neither friend nor enemy passes both checks below and is affected
            // whatever the flags say.
            var isFriend = _battleController.Factions.AreFriends(Faction, character.Model.Faction);
            var isEnemy = _battleController.Factions.AreEnemies(Faction, character.Model.Faction);

            if (isFriend && !AffectAllies)
                return false;

            if (isEnemy && !AffectEnemies)
                return false;

            return true;
        }

        #endregion Helpers
    }
}
