/*
 * PlayMaker action that spawns Amount characters of one type and level around Position for either
 * side, sending one RPCSpawnCharacter to all clients per character. Every character gets the same
 * direction, from the spawning side's main vehicle toward the receiving side's, and the action
 * finishes right after the RPCs are sent.
 */
using System;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Model.Factions;
using HutongGames.PlayMaker;
using UnityEngine;

namespace Zaltanix.ZombiesWar.PlayMaker.Actions {
    [ActionCategory("Zaltanix/Battle")]
    public class SpawnHorde : BattleAction {
        public FsmString Character;
        public FsmInt Level;
        public FsmInt Amount;
        public Vector3 Position;
        public FsmFloat Radius;
        public FsmBool IsEnemy;

        public SpawnHorde()
        {
        }

        public override void OnEnter() {
            var spawner = IsEnemy.Value ? BattleController.EnemyFaction : BattleController.PlayerFaction;
            var receiver = IsEnemy.Value ? BattleController.PlayerFaction : BattleController.EnemyFaction;
            // Normalized vector from the spawner's vehicle body to the receiver's, computed once
            // for all characters.
            var spawnDirection = (receiver.MainVehicle.View.Body.position - spawner.MainVehicle.View.Body.position).normalized;
            var characterLevel = Level.Value;
            var radius = Radius.Value;

            for (var i = 0; i < Amount.Value; i++) {
                var guid = BattleController.Characters.GenerateGUID(BattleController.PlayerFaction);
                var factionId = spawner.Id;
                var receiverMainVehiclePosition = receiver.MainVehicle.View.Body.position;
                // Spawn times are staggered by 0.05 s from the network's next safe time; with
                // Amount 4 the offsets are 0, 0.05, 0.10 and 0.15.
                var spawnTime = BattleController.Network.NextSafeTime + i * 0.05f;
                var flip = false;
                var isVanguard = false;
                // The X and Z offsets are drawn independently in the range from -Radius to Radius,
                // so positions fall in a square around Position; Radius 0 puts every character at
                // Position.
                var spawnPosition = Position + Vector3.right * UnityEngine.Random.Range(-radius, radius) + Vector3.forward * UnityEngine.Random.Range(-radius, radius);

                BattleController.Network.photonView.RPC(
                    "RPCSpawnCharacter", PhotonTargets.All,
                    guid,
                    factionId, 
                    Character.Value,
                    characterLevel,
                    spawnPosition,
                    spawnDirection,
                    receiverMainVehiclePosition,
                    spawnTime,
                    flip,
                    isVanguard
                );
            }

            Finish();
        }
    }
}
