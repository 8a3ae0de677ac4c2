using System;
using System.Collections.Generic;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Model.Battle;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Controllers
{
    /// <summary>
    /// The battle's Photon endpoint. Commands go out stamped with NextSafeTime, a moment far enough
    /// ahead for every client to have them; each client then runs them on BattleController at that
    /// network time, in stamp order. Damage and heal carry no stamp and run when received.
    /// </summary>
    public class NetworkController : Photon.MonoBehaviour
    {
        /// <summary>
        /// Seconds between sending a command and running it.
        /// </summary>
        [SerializeField] private double _safeDelay = 0.2;

        // Kept in stamp order; equal stamps keep the order they came in.
        private readonly List<(double Time, Action Command)> _scheduled = new List<(double, Action)>();

        [Inject] private BattleController _battleController;

        public double Time => PhotonNetwork.time;
        public double NextSafeTime => Time + _safeDelay;

        private void Update()
        {
            while (_scheduled.Count > 0 && _scheduled[0].Time <= Time)
            {
                var command = _scheduled[0].Command;
                _scheduled.RemoveAt(0);
                command();
            }
        }

        private void Schedule(double time, Action command)
        {
            var index = _scheduled.FindIndex(s => s.Time > time);
            _scheduled.Insert(index < 0 ? _scheduled.Count : index, (time, command));
        }

        /// <summary>
        /// A spawn that is no card play (a horde): it takes no water and leaves the hand. flip and
        /// isVanguard are sent for the unit's looks.
        /// </summary>
        [PunRPC]
        public void RPCSpawnCharacter(int guid, int factionId, string templateId, int level, Vector3 position, Vector3 direction, Vector3 to, double time, bool flip, bool isVanguard)
        {
            Schedule(time, () => _battleController.SpawnCharacter(guid, factionId, templateId, level, position, direction, to, false, false));
        }

        /// <summary>
        /// A card played from the hand: its spawn takes its water and its card when it arrives.
        /// </summary>
        [PunRPC]
        public void RPCDeployCard(int guid, int factionId, string templateId, int level, Vector3 position, Vector3 direction, Vector3 to, double time)
        {
            Schedule(time, () => _battleController.SpawnCharacter(guid, factionId, templateId, level, position, direction, to));
        }

        [PunRPC]
        public void RPCRedirectCharacter(int characterId, Vector3 position, Vector3 target, double time)
        {
            Schedule(time, () => _battleController.RedirectCharacter(characterId, position, target, time));
        }

        /// <summary>
        /// damage is the target's expected health after the hit; the attacker's model gives the
        /// amount.
        /// </summary>
        [PunRPC]
        public void RPCCharacterAttack(int sourceId, int targetId, float damage, double time)
        {
            Schedule(time, () => _battleController.AttackCharacter(sourceId, targetId));
        }

        [PunRPC]
        public void RPCCharacterApplyDamage(int targetId, int sourceId, float amount, int damageType, float finalHealthPoints)
        {
            _battleController.ApplyDamage(targetId, sourceId, amount, (EDamageType)damageType, finalHealthPoints);
        }

        [PunRPC]
        public void RPCCharacterApplyHeal(int targetId, int sourceId, float amount, float finalHealthPoints)
        {
            _battleController.ApplyHeal(targetId, sourceId, amount, finalHealthPoints);
        }

        [PunRPC]
        public void RPCCharacterDeath(int characterId, int attackerId, double time)
        {
            Schedule(time, () => _battleController.KillCharacter(characterId, attackerId));
        }

        /// <summary>
        /// A death that leaves the unit in the battle, to be resurrected.
        /// </summary>
        [PunRPC]
        public void RPCSimulateCharacterDeath(int characterId, int attackerId, double time)
        {
            Schedule(time, () => _battleController.KillCharacter(characterId, attackerId, false));
        }

        [PunRPC]
        public void RPCResurrectCharacter(int characterId, int sourceId, double time)
        {
            Schedule(time, () => _battleController.ResurrectCharacter(characterId, sourceId));
        }
    }
}
