/*
 * Deals damage to a character through a network RPC. Apply checks the amount and the target,
 * computes damage as a flat value or as a fraction of the target's max health, works out the
 * resulting Hp, and sends RPCCharacterApplyDamage to every client. Valid targets are alive, not
 * friends of this applier's faction, and not characters of the remote player. Remove does nothing,
 * so damage is never undone.
 */
using DG.Tweening;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.User;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Gameplay.Effects
{
    public class DamageEffectApplier : MonoBehaviour, IEffectApplier, IFactionRelated
    {
        #region Editor

        public enum EDamageMode { Flat, MaxHealthPercentage }

        [SerializeField]
        private float _amount;

        public EDamageMode Mode;
        public EDamageType DamageType;

        #endregion Editor

        #region Variable Declarations

        private BattleController _battleController;

        #endregion Variable Declarations

        #region Properties

        public float Amount { get { return _amount; } set { _amount = value; } }
        public IFaction Faction { get; set; }
        public IEntity Owner { get; set; }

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
            // Flat amounts below 1, such as 0.5, are skipped. Percentage mode is not checked here,
            // so an Amount of 0.1 in that mode still deals 10% of max health.
            if (Mode == EDamageMode.Flat && Amount < 1f)
                return;

            if (!IsValidTarget(character))
                return;

            // Owner must be set before Apply, because its GUID is read with no null check.
            var ownerId = Owner.GUID;
            var characterId = character.Model.Id;
            var damageAmount = Mode == EDamageMode.Flat
                ? Amount
                : character.Model.MaxHp * Amount;
            var damageType = DamageType;
            // The Hp after the hit is sent along so every receiver applies the same value. Nothing
            // clamps it, so it can go below zero.
            var characterHp = character.Model.Hp - damageAmount;
            // If the target's faction is remote, this client sends nothing.
            if (character.Model.Faction.IsRemote)
                return;

           // PhotonTargets.All includes the sender, so this client also runs the RPC.
           _battleController.Network.photonView.RPC("RPCCharacterApplyDamage", PhotonTargets.All, characterId, ownerId, damageAmount, (int)damageType, characterHp);
        }

        public void Remove(CharacterGameplayController character)
        {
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

            // Friendly targets are rejected, so only enemies and factions that are not friends
            // take damage.
            if (_battleController.Factions.AreFriends(character.Model.Faction, Faction))
                return false;

            if (_battleController.Characters.IsRemotePlayerCharacter(character.Model.Id))
                return false;

            return true;
        }

        private bool IsLocalCharacter(CharacterGameplayController character)
        {
            return _battleController.Characters.IsLocalPlayerCharacter(character.Model.Id);
        }

        #endregion Helpers
    }
}
