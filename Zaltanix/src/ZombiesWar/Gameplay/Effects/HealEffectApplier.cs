/*
 * Heals friendly characters. Apply checks the amount and target, computes Hp after healing capped
 * at MaxHp, and may play a pooled particle on the target for two seconds. It then sends
 * RPCCharacterApplyHeal to all clients unless the target's faction is remote. Remove does nothing.
 */
using DG.Tweening;
using Zaltanix.Core.Game.Utils.Pools;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.User;
using ExitGames.Client.Photon;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Gameplay.Effects
{
    public class HealEffectApplier : MonoBehaviour, IEffectApplier, IFactionRelated
    {
        #region Editor

        [Header("References")]
        [SerializeField] private ObjectPool _onTargetParticlesPool;

        #endregion Editor

        #region Variable Declarations

        private BattleController _battleController;

        #endregion Variable Declarations

        #region Properties

        public float Amount { get; set; }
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
            // Amounts below 1 skip everything, including the particle. An Explosion sets Amount to
            // 0, so its area never heals.
            if (Amount < 1f)
                return;

            if (!IsValidTarget(character))
                return;

            var characterId = character.Model.Id;
            var amount = Amount;
            var charachterHp = character.Model.Hp + Amount;
            // The resulting Hp is capped but the sent amount is not. Hp 80, MaxHp 100 and Amount
            // 30 give 110, which is capped to 100, while 30 is still sent as the amount.
            charachterHp = Mathf.Min(charachterHp, character.Model.MaxHp);

            // The particle plays before the remote-faction check, so it shows even when this
            // client sends no RPC.
            if (_onTargetParticlesPool != null)
            {
                // The sequence plays the particle, waits 2 seconds, then frees it back to the
                // pool, whatever the particle's own duration is.
                var sequence = DOTween.Sequence();
                var particle = _onTargetParticlesPool.Provide<ParticleSystem>();
                            
                // If the pool has no particle left, the heal is still sent without one.
                if (particle != null)
                {
                    sequence.AppendCallback(() => 
                    {
                        // The position is read once when the callback runs, so the particle does
                        // not follow the character as it moves.
                        particle.transform.position = character.View.Body.position;
                        particle.Play(true);
                    });

                    sequence.AppendInterval(2);

                    sequence.AppendCallback(() => _onTargetParticlesPool.Free(particle.gameObject));
                }
            }
            
            if (character.Model.Faction.IsRemote)
                return;

            // Owner must be set, because its GUID is read here with no null check.
            _battleController.Network.photonView.RPC("RPCCharacterApplyHeal", PhotonTargets.All, characterId, Owner.GUID, amount, charachterHp);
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

            // This is the reverse of the damage check: only friends of this applier's faction can
            // be healed.
            if (!_battleController.Factions.AreFriends(character.Model.Faction, Faction))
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
