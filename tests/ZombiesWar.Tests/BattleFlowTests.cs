/*
 * Runs whole bot battles on a BattleScene and checks the setup, card play, how the result is
 * decided, the end flow and the bot's play. Each test builds its own scene, either with Started or
 * with StartBotBattle given custom setup steps. It moves simulated time forward with Run and
 * raises unit deaths through the same RPC the network uses. It then reads the outcome from the
 * battle, scene.Data, the recorded bus Events, the FSM's received events and the analytics log.
 * Some tests shorten private timers or read private fields through MenuPrefabs.Set and Get. Every
 * scene is disposed by a using block.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zaltanix.ZombieWar.Gameplay;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Gameplay.Turrets;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Battle.Events;
using Zaltanix.ZombiesWar.PlayMaker.Actions;
using Zaltanix.ZombiesWar.Ui.Widgets.Cards;
using Zaltanix.ZombiesWar.Ui.Menus;
using Zaltanix.ZombiesWar.User;
using ZombiesWar.Example;

namespace ZombiesWar.Tests
{
    /// <summary>
    /// A bot battle from its setup to its end, on the battle scene built by BattleScene.
    /// </summary>
    public class BattleFlowTests
    {
        /// <summary>
        /// Shared start for tests that need no custom deck or draw; the caller owns the returned
        /// scene and must dispose it.
        /// </summary>
        private static BattleScene Started()
        {
            var scene = new BattleScene();
            scene.StartBotBattle();
            return scene;
        }

        /// <summary>
        /// Kills a unit as the network does and lets the command run.
        /// </summary>
        private static void Kill(BattleScene scene, CharacterGameplayController unit)
        {
            var network = scene.Battle.Network;
            // The death goes out to all targets, so the local client runs it too; NextSafeTime is
            // passed as the time argument the RPC expects.
            network.photonView.RPC("RPCCharacterDeath", PhotonTargets.All, unit.Model.Id, 0, network.NextSafeTime);
            // The quarter second lets the queued death take effect, and callers count it in their
            // timings: a vehicle kill followed by Run(0.5) is 0.75 s past the RPC.
            scene.Run(0.25f);
        }

        [Fact]
        public void SetupBuildsBothSidesDealsTheHandAndStartsTheBattle()
        {
            using (var scene = Started())
            {
                var battle = scene.Battle;
                Assert.True(battle.IsPlaying);
                Assert.Equal(scene.Settings.PlayerA.VehicleFinalPoint.position, battle.PlayerFaction.MainVehicle.transform.position);
                Assert.Equal(scene.Settings.PlayerB.VehicleFinalPoint.position, battle.EnemyFaction.MainVehicle.transform.position);
                foreach (var faction in new[] { battle.PlayerFaction, battle.EnemyFaction })
                {
                    // Two scene mounts and the vehicle's own, which rides on the vehicle.
                    Assert.Equal(3, battle.Factions.CalculateRemainingTurrets(faction));
                    // The vehicle's own mount carries exactly one unit, found under the first
                    // TurretMount in the vehicle's children.
                    Assert.Single(faction.MainVehicle.GetComponentInChildren<TurretMount>().GetComponentsInChildren<CharacterGameplayController>());
                    // Each side already has at least one ZOMBIE on the field, so later tests can
                    // pick one as a target.
                    Assert.Contains(battle.Characters, unit => unit.Model.Faction == faction && unit.Model.TemplateId == "ZOMBIE");
                }

                // The local player's model is bound under the "localplayer" id, and the hand is
                // checked against its current squad.
                var squad = scene.Container.ResolveId<ZombiesWarUserModel>("localplayer").CurrentSquad;
                var hand = battle.Deck.CardsInHand.Select(card => card.id).ToList();
                // Four distinct ids: the opening hand has no repeats and every id comes from the
                // squad.
                Assert.Equal(4, hand.Distinct().Count());
                Assert.All(hand, id => Assert.Contains(id, squad));
                Assert.Equal(1f, scene.Hand[3].CanvasGroup.alpha);

                Assert.Equal(7f, battle.Resources.Water);
                // One simulated second moves water from 7 to 7.4 and the clock from 180 to 179,
                // which the Time label shows as 2:59.
                scene.Run(1f);
                Assert.Equal(7.4f, battle.Resources.Water, 3);
                Assert.Equal(179f, battle.RemainingTime, 3);
                Assert.Equal("2:59", GameObject.Find("Time").GetComponent<Text>().text);

                // A paused unit's animator holds its state and goes on from it.
                var attacker = battle.Characters.First();
                // The Attack trigger fires before the pause, so the last check proves the state
                // survives pause and resume.
                attacker.GetComponent<Animator>().SetTrigger("Attack");
                scene.Act(new PauseBattle());
                // While paused, a full second leaves the clock at 179 and every animator speed at
                // 0.
                scene.Run(1f);
                Assert.Equal(179f, battle.RemainingTime, 3);
                Assert.All(battle.Characters, unit => Assert.Equal(0f, unit.GetComponent<Animator>().speed));
                scene.Act(new ResumeBattle());
                Assert.All(battle.Characters, unit => Assert.Equal(1f, unit.GetComponent<Animator>().speed));
                Assert.True(attacker.View.CheckCurrentAnimatorState("Attack"));
                // After resume every speed is back to 1 and the attacker is still in its Attack
                // state.
                Assert.True(battle.BattleMenu.IsInitialized);
            }
        }

        [Fact]
        public void PlayingACardSpendsItsWaterDrawsTheNextAndReachesTheBus()
        {
            // Five cards with a forced opening draw of FIREBALL then BIKER; a four-card hand
            // leaves exactly one card in the pile, which Except(...).Single() below finds.
            var library = new[] { "BIKER", "FIREBALL", "ZOMBIE", "ROCKER", "HOCKEY" };
            using (var scene = new BattleScene())
            {
                scene.StartBotBattle(new SetupDeck { CardLibrary = library }, new SetupInitialCardDraw { InitialDraw = new[] { "FIREBALL", "BIKER" } });
                var battle = scene.Battle;
                // With the bot stopped and water production halted, every later change in water
                // comes from the player's own plays.
                battle.Bot.StopBot();
                battle.Resources.StopProduction();
                var hand = battle.Deck.CardsInHand.Select(card => card.id).ToList();
                Assert.Equal(new[] { "FIREBALL", "BIKER" }, hand.Take(2));
                var pile = library.Except(hand).Single();

                // Slot 1 holds BIKER, played at z -6; 0.3 s later water is 4 and the slot shows
                // the card that was left in the pile.
                Assert.True(scene.Hand[1].Play(new Vector3(0, 0, -6)));
                scene.Run(0.3f);
                Assert.Equal(4f, battle.Resources.Water, 3);
                Assert.Equal(pile, scene.Hand[1].Card.id);
                // Exactly one CardPlayedEvent is published, and the last deploy it leads to
                // belongs to the player's faction and is marked as paid.
                Assert.Equal("BIKER", scene.Events.OfType<CardWidget.CardPlayedEvent>().Single().Card.id);
                var deployed = scene.Events.OfType<CharacterDeployedEvent>().Last();
                Assert.Equal("BIKER", deployed.Character.Model.TemplateId);
                Assert.Same(battle.PlayerFaction, deployed.Character.Model.Faction);
                Assert.True(deployed.HasToConsumeResources);

                // The enemy's deploys cost the player nothing.
                var network = battle.Network;
                // An enemy ROCKER deploy arriving by RPC must leave water at 4, and its deploy
                // event is marked as not consuming resources.
                network.photonView.RPC("RPCDeployCard", PhotonTargets.All, 2500, battle.EnemyFaction.Id, "ROCKER", 0,
                    new Vector3(0, 0, 6), new Vector3(0, 0, -1), new Vector3(0, 0, -16), network.NextSafeTime);
                scene.Run(0.3f);
                Assert.Equal(4f, battle.Resources.Water, 3);
                Assert.False(scene.Events.OfType<CharacterDeployedEvent>().Last().HasToConsumeResources);

                // A spell is cast from the vehicle, flies for its casting time and strikes.
                var zombie = battle.Characters.First(unit => unit.Model.Faction == battle.EnemyFaction && unit.Model.TemplateId == "ZOMBIE");
                var hp = zombie.Model.Hp;
                // Water drops from 4 to 0 without any Run, so FIREBALL costs 4 here; the spell is
                // prepared and casting but not yet executing.
                Assert.True(scene.Hand[0].Play(zombie.transform.position));
                Assert.Equal(0f, battle.Resources.Water, 3);
                var spell = scene.Events.OfType<SpellCastedEvent>().Single();
                Assert.True(spell.HasToConsumeResources);
                Assert.True(spell.Spell.Model.IsPrepared && spell.Spell.Model.IsCastingStarted);
                Assert.False(spell.Spell.Model.IsExecuteStarted);
                // 0.6 s later execution has finished, and the zombie has lost at least 66 hp.
                scene.Run(0.6f);
                Assert.True(spell.Spell.Model.IsExecuteFinished);
                Assert.True(zombie.Model.Hp <= hp - 66f);

                // Without water nothing is played.
                Assert.False(scene.Hand[2].Play(Vector3.zero));
            }
        }

        [Fact]
        public void AVehicleDeathDecidesAfterASecondAndATimeoutComparesTurrets()
        {
            using (var scene = Started())
            {
                // Kill already ran 0.25 s, so nothing is decided 0.75 s after the RPC, and Win is
                // set by 1.25 s.
                Kill(scene, scene.Battle.EnemyFaction.MainVehicle);
                scene.Run(0.5f);
                Assert.False(scene.Data.InFinishFlow);
                scene.Run(0.5f);
                Assert.Equal(BattleData.ResultType.Win, scene.Data.Result);
                Assert.Contains("ZOMBIEWAR / FINISH_BATTLE", scene.Fsm.ReceivedEvents);
                // The analytics name starts with PVP:RESULT_BOT: and ends with the result, Win.
                Assert.StartsWith("PVP:RESULT_BOT:", scene.Analytics.Events.Last().Name);
                Assert.EndsWith(":Win", scene.Analytics.Events.Last().Name);
                // Finishing and then timing out must still leave exactly one PVP:RESULT event, so
                // a result is recorded only once.
                scene.Act(new FinishBattle());
                scene.Battle.FinishByTimeout();
                Assert.Single(scene.Analytics.Events, e => e.Name.StartsWith("PVP:RESULT"));
            }

            using (var scene = Started())
            {
                Kill(scene, scene.Battle.EnemyFaction.MainVehicle);
                scene.Run(0.5f);
                // The player's vehicle dies 0.75 s after the enemy's, which pushes the decision
                // back: 1.15 s after the second RPC nothing is decided, and by 1.35 s the result
                // is Draw.
                Kill(scene, scene.Battle.PlayerFaction.MainVehicle);
                scene.Run(0.9f);
                Assert.False(scene.Data.InFinishFlow);
                scene.Run(0.2f);
                Assert.Equal(BattleData.ResultType.Draw, scene.Data.Result);
            }

            using (var scene = Started())
            {
                var battle = scene.Battle;
                // After one player turret is killed the sides hold 2 against 3 turrets, so the
                // timeout gives Lose.
                Kill(scene, battle.Characters.First(unit => unit.Model.Faction == battle.PlayerFaction && unit.Model.TemplateId == "SCENE_TURRET_MACHINEGUN"));
                battle.FinishByTimeout();
                Assert.Equal(BattleData.ResultType.Lose, scene.Data.Result);
            }

            // The clock: equal turrets at the end of the time give an overtime, which the first
            // turret destroyed ends.
            using (var scene = Started())
            {
                var battle = scene.Battle;
                // Setting the private _regularTime to 1 s ends regular time within 1.1 s; with
                // equal turrets the battle goes on in overtime with 59 to 60 s left.
                MenuPrefabs.Set(battle.Phases, "_regularTime", 1f);
                scene.Run(1.1f);
                Assert.False(scene.Data.InFinishFlow);
                Assert.InRange(battle.RemainingTime, 59f, 60f);
                // In overtime the first turret kill decides at once: Win right after Kill, without
                // the one-second wait a vehicle death has.
                Kill(scene, battle.Characters.First(unit => unit.Model.Faction == battle.EnemyFaction && unit.Model.TemplateId == "SCENE_TURRET_MACHINEGUN"));
                Assert.Equal(BattleData.ResultType.Win, scene.Data.Result);
            }

            using (var scene = Started())
            {
                // A forced result overrides what happens on the field: the enemy vehicle dies, yet
                // the result is Lose.
                scene.Data.IsResultForced = true;
                scene.Data.ForcedResult = BattleData.ResultType.Lose;
                Kill(scene, scene.Battle.EnemyFaction.MainVehicle);
                scene.Run(1f);
                Assert.Equal(BattleData.ResultType.Lose, scene.Data.Result);
            }

            using (var scene = Started())
            {
                // ForceResult enters the finish flow immediately with Win and records no
                // PVP:RESULT analytics event.
                scene.Battle.ForceResult(true);
                Assert.True(scene.Data.InFinishFlow);
                Assert.Equal(BattleData.ResultType.Win, scene.Data.Result);
                Assert.DoesNotContain(scene.Analytics.Events, e => e.Name.StartsWith("PVP:RESULT"));
            }
        }

        [Fact]
        public void FinishingSendsTheEndCallAndShowsTheEndMenu()
        {
            using (var scene = Started())
            {
                var battle = scene.Battle;
                // Setup must give the user model a battle token, since the end call depends on it,
                // as the stale-token case below shows.
                Assert.False(string.IsNullOrEmpty(scene.Data.LastBattleToken));
                int elo = scene.ServerPlayer.Elo;
                Kill(scene, battle.EnemyFaction.MainVehicle);
                Assert.True(scene.PlayToEnd(2f));
                Assert.False(battle.IsPlaying);
                Assert.Contains("FINISH BATTLE", scene.Fsm.ReceivedEvents);
                // A win raises the server-side Elo, and the end menu's call reports exactly that
                // delta.
                Assert.True(scene.ServerPlayer.Elo > elo);
                var endMenu = MenuPrefabs.Menu<EndBattleMenu>(scene.Menus);
                Assert.True(endMenu.IsShown);
                var call = MenuPrefabs.Get<CallBattleEnd>(endMenu, "callBattle");
                // Offline, the default here, the end menu uses the solo call; setting IsOnline
                // gives the base CallBattleEnd instead.
                Assert.IsType<CallBattleEndSolo>(call);
                Assert.Equal(scene.ServerPlayer.Elo - elo, call.eloDelta);

                // 2.5 s after the end every unit is gone and water stays where it was.
                var water = battle.Resources.Water;
                scene.Run(2.5f);
                Assert.Empty(battle.Characters);
                Assert.Equal(water, battle.Resources.Water);
            }

            using (var scene = Started())
            {
                scene.Data.IsOnline = true;
                scene.Battle.ForceResult(false);
                scene.Act(new FinishBattle());
                var call = MenuPrefabs.Get<CallBattleEnd>(MenuPrefabs.Menu<EndBattleMenu>(scene.Menus), "callBattle");
                Assert.IsType<CallBattleEnd>(call);
                // The online call's private _parameters carry the enemy as "BOT-" plus the
                // selected bot, and "false" for a forced loss.
                var sent = MenuPrefabs.Get<Dictionary<string, string>>(call, "_parameters");
                Assert.Equal("BOT-" + scene.Data.SelectedBot, sent["enemyId"]);
                Assert.Equal("false", sent["victory"]);
            }

            // A battle end that the server refuses leaves to the main menu, with no result.
            using (var scene = Started())
            {
                int elo = scene.ServerPlayer.Elo;
                // Replacing the local player's token makes the end call be refused, so the game
                // returns to the main menu and Elo is unchanged.
                scene.Container.ResolveId<ZombiesWarUserModel>("localplayer").lastBattleToken = "stale";
                Kill(scene, scene.Battle.EnemyFaction.MainVehicle);
                Assert.True(scene.PlayToEnd(2f));
                Assert.True(MenuPrefabs.Menu<MainMenu>(scene.Menus).IsShown);
                Assert.Equal(elo, scene.ServerPlayer.Elo);
            }

            using (var scene = Started())
            {
                int elo = scene.ServerPlayer.Elo;
                // Finishing without a result makes no end call at all: the end menu's callBattle
                // stays null.
                scene.Battle.FinishWithoutResult();
                Assert.True(MenuPrefabs.Menu<MainMenu>(scene.Menus).IsShown);
                Assert.Null(MenuPrefabs.Get<CallBattleEnd>(MenuPrefabs.Menu<EndBattleMenu>(scene.Menus), "callBattle"));
                Assert.Equal(elo, scene.ServerPlayer.Elo);
            }
        }

        [Fact]
        public void TheBotPlaysItsDeckAndAnswersThePlayersDeploys()
        {
            using (var scene = Started())
            {
                var battle = scene.Battle;
                // A 100 s think timer keeps the bot idle, so two seconds pass with no new bus
                // events.
                MenuPrefabs.Set(battle.Bot, "_thinkTimer", 100f);
                int before = scene.Events.Count;
                scene.Run(2f);
                Assert.Equal(before, scene.Events.Count);

                // The first character card the player can afford is played on the player's side.
                var card = scene.Hand.First(slot => slot.Card.Type == ECardType.Character && slot.Card.WaterCost <= battle.Resources.Water);
                Assert.True(card.Play(new Vector3(0, 0, -6)));
                scene.Run(1f);
                // Within a second of that deploy the bot answers with a play of its own.
                Assert.Contains(scene.Events.Skip(before), e => IsBotPlay(scene, e));

                int answered = scene.Events.Count(e => IsBotPlay(scene, e));
                // Ten more seconds must bring further bot plays beyond those counted so far.
                scene.Run(10f);
                Assert.True(scene.Events.Count(e => IsBotPlay(scene, e)) > answered);
            }
        }

        /// <summary>
        /// A bot play is a deploy or spell cast by the enemy faction whose template id is in the
        /// bot's deck.
        /// </summary>
        private static bool IsBotPlay(BattleScene scene, Zaltanix.Messaging.IMessageBusEvent e)
        {
            var deployed = e as CharacterDeployedEvent;
            var cast = e as SpellCastedEvent;
            var model = deployed?.Character.Model;
            // A deploy gives the character's template id and a cast gives the spell template's id;
            // other events give null for both, so they fail the faction check.
            var id = model?.TemplateId ?? cast?.Spell.Model.Template.id;
            var faction = model?.Faction ?? cast?.Spell.Model.Faction;
            return faction == scene.Battle.EnemyFaction && scene.Data.botDeck.Contains(id);
        }
    }
}
