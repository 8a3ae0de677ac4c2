using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Gameplay.Health.Events;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.ZombiesWar.PlayMaker.Actions;
using ZombiesWar.Example;

namespace ZombiesWar.Tests
{
    /// <summary>
    /// Issue 16: a unit's damage type and what a card play and a horde take, in the bot battle
    /// BattleScene builds.
    /// </summary>
    public class BattleRulesTests
    {
        private static BattleScene Started(params string[] initialDraw)
        {
            var scene = new BattleScene();
            scene.StartBotBattle(new SetupDeck { CardLibrary = new[] { "RAPPER", "ZOMBIE", "ROCKER", "BIKER", "HOCKEY" } },
                new SetupInitialCardDraw { InitialDraw = initialDraw });
            scene.Battle.Bot.StopBot();
            scene.Battle.Resources.StopProduction();
            return scene;
        }

        [Fact]
        public void AUnitHitsWithItsTemplatesDamageType()
        {
            using (var scene = Started())
            {
                var battle = scene.Battle;
                var network = battle.Network;
                battle.Characters.Spawn(1500, network.Time, "RAPPER", 3, new Vector3(0, 0, -2), Vector3.forward, new Vector3(0, 0, -2), battle.PlayerFaction);
                var target = battle.Characters.Spawn(2500, network.Time, "ZOMBIE", 0, new Vector3(0, 0, 2), Vector3.forward, new Vector3(0, 0, 2), battle.EnemyFaction);
                target.Model.Stats[EStat.MeleeResistance].Base = 0.3f;
                target.Model.Stats[EStat.RangedResistance].Base = 0.15f;
                var hits = new List<IMessageBusEvent>();
                scene.Bus.Subscribe<EntityDamagedEvent>(hits.Add);

                network.photonView.RPC("RPCCharacterAttack", PhotonTargets.All, 1500, 2500, 0f, network.NextSafeTime);
                scene.Run(0.3f);
                Assert.Equal(80f - 11.05f, target.Model.Hp, 3);
                Assert.Equal(EDamageType.Ranged, hits.Cast<EntityDamagedEvent>().Single().Type);
            }
        }
    }
}
