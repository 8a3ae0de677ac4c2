/*
 * Drives the example BattleScene through a bot battle and checks three rules. An attack RPC hits
 * with the attacking template's damage type. A played card reserves its water and its hand slot
 * until its unit is deployed. A player-side horde spawned through the SpawnHorde action costs no
 * water and leaves the hand untouched. Each test builds its scene through Started, so only the
 * test's own actions change units, water and hand.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Gameplay.Health.Events;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.ZombiesWar.Model.Battle.Events;
using Zaltanix.ZombiesWar.PlayMaker.Actions;
using ZombiesWar.Example;

namespace ZombiesWar.Tests
{
    /// <summary>
    /// A unit's damage type and what a card play and a horde take, in the bot battle
    /// BattleScene builds.
    /// </summary>
    public class BattleRulesTests
    {
        /// <summary>
        /// Starts a bot battle on a fixed five-card library and deals the given cards. The bot and
        /// water production are stopped at once, so neither adds units or water while the test
        /// runs.
        /// </summary>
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
                // The two resistances differ, so the HP left after the hit shows which one the
                // damage passed through; the event's type is checked as well.
                target.Model.Stats[EStat.MeleeResistance].Base = 0.3f;
                target.Model.Stats[EStat.RangedResistance].Base = 0.15f;
                var hits = new List<IMessageBusEvent>();
                scene.Bus.Subscribe<EntityDamagedEvent>(hits.Add);

                // The RPC carries a damage argument of zero, yet the target loses 11.05 HP, so the
                // damage applied comes from the attacker's template rather than from this
                // argument.
                network.photonView.RPC("RPCCharacterAttack", PhotonTargets.All, 1500, 2500, 0f, network.NextSafeTime);
                scene.Run(0.3f);
                Assert.Equal(80f - 11.05f, target.Model.Hp, 3);
                Assert.Equal(EDamageType.Ranged, hits.Cast<EntityDamagedEvent>().Single().Type);
            }
        }

        [Fact]
        public void APlayedCardHoldsItsWaterAndItsSlotUntilItsUnitArrives()
        {
            using (var scene = Started("RAPPER", "ZOMBIE"))
            {
                var battle = scene.Battle;
                // With 2 water spent up front, the RAPPER play succeeds once. A repeat on the same
                // slot and a play of the ZOMBIE card both fail while the first play is pending.
                battle.Resources.SpendWater(2);
                Assert.True(scene.Hand[0].Play(new Vector3(0, 0, -6)));
                Assert.False(scene.Hand[0].Play(new Vector3(0, 0, -6)));
                Assert.False(scene.Hand[1].Play(new Vector3(0, 0, -6)));
                scene.Run(BattleScene.Frame);
                // One frame after the play, the other card's canvas group is no longer
                // interactable.
                Assert.False(scene.Hand[1].CanvasGroup.interactable);

                scene.Run(0.3f);
                Assert.Equal(1f, battle.Resources.Water, 3);
                // Only the deploy that consumes resources belongs to the card. Once it lands, slot
                // 0 is refilled with another card while the ZOMBIE card keeps slot 1.
                Assert.Equal("RAPPER", scene.Events.OfType<CharacterDeployedEvent>().Single(e => e.HasToConsumeResources).Character.Model.TemplateId);
                Assert.NotEqual("RAPPER", scene.Hand[0].Card.id);
                Assert.Equal("ZOMBIE", scene.Hand[1].Card.id);
            }
        }

        [Fact]
        public void APlayerSideHordeTakesNoWaterAndLeavesTheHand()
        {
            using (var scene = Started("ZOMBIE"))
            {
                var battle = scene.Battle;
                var water = battle.Resources.Water;
                var hand = battle.Deck.CardsInHand.ToList();
                // The event count is taken first, so only the horde's deploys are counted: Amount
                // 3 must give three player-faction deploys.
                int before = scene.Events.Count;
                scene.Act(new SpawnHorde { Character = "ZOMBIE", Level = 0, Amount = 3, Position = new Vector3(0, 0, -5), Radius = 1, IsEnemy = false });
                scene.Run(0.4f);
                Assert.Equal(3, scene.Events.Skip(before).OfType<CharacterDeployedEvent>().Count(e => e.Character.Model.Faction == battle.PlayerFaction));
                Assert.Equal(water, battle.Resources.Water);
                Assert.Equal(hand, battle.Deck.CardsInHand);
            }
        }
    }
}
