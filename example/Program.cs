// The host's part, as Unity and the battle scene would do it: the project's installers run into one container
// beside the game server stand-in, the battle scene's objects are built, and one bot battle is played to its end.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zaltanix.Core.Game;
using Zaltanix.Core.Game.Funnel;
using Zaltanix.Core.Game.Server.Engine;
using Zaltanix.Frameworks.Assertion.Systems;
using Zaltanix.ZombieWar.Gameplay;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Battle.Events;
using Zaltanix.ZombiesWar.Multiplayer;
using Zaltanix.ZombiesWar.Ui.Menus;
using zaltanix.core.game.chat;
using zaltanix.coreserver.calls.gachas;
using zaltanix.game;
using Zenject;

namespace ZombiesWar.Example
{
    internal static class Program
    {
        /// <summary>
        /// If PlayToEnd returns false for this limit, Main prints that the battle did not end in
        /// time instead of the result.
        /// </summary>
        private const float MaxBattleSeconds = 300f;
        /// <summary>
        /// Every card the player plays is dropped at this one point.
        /// </summary>
        private static readonly Vector3 PlayerDeployPoint = new Vector3(0, 0, -6);

        private static void Main()
        {
            using (var scene = new BattleScene())
            {
                // Installed before StartBotBattle, so these bindings exist when the battle starts.
                InstallCoreSystems(scene.Container);
                Console.WriteLine($"Game server stand-in at {scene.Server.Url}");

                // One (faction id, template id) pair per deploy event, grouped per side after the
                // battle.
                var deployed = new List<(int Side, string Unit)>();
                // Subscribed before StartBotBattle so the first deployments are caught; the
                // handler gets the base event type, hence the cast.
                scene.Bus.Subscribe<CharacterDeployedEvent>(e =>
                {
                    var unit = ((CharacterDeployedEvent)e).Character.Model;
                    deployed.Add((unit.Faction.Id, unit.TemplateId));
                });
                scene.StartBotBattle();
                var bot = scene.Machine.GetRivalData<MultiplayerPlayerData>();
                Console.WriteLine($"Bot met: {bot.Name} (elo {bot.Elo}), deck {string.Join(", ", scene.Data.botDeck)}");

                // PlayerAndUnitsAct is the action handed to PlayToEnd; the returned bool tells
                // whether the battle ended in time.
                var ended = scene.PlayToEnd(MaxBattleSeconds, () => PlayerAndUnitsAct(scene));
                // GroupBy keeps first-seen order; e.g. two NURSE and one UNDEAD on side 1 print
                // "Side 1 deployed: NURSE x2, UNDEAD x1".
                foreach (var side in deployed.GroupBy(d => d.Side))
                {
                    Console.WriteLine($"Side {side.Key} deployed: {string.Join(", ", side.GroupBy(d => d.Unit).Select(u => $"{u.Key} x{u.Count()}"))}");
                }
                Console.WriteLine(ended ? $"Result after {Time.time:0} s: {scene.Data.Result}" : "The battle did not end in time");

                var endMenu = MenuPrefabs.Menu<EndBattleMenu>(scene.Menus);
                // The callBattle member is read by name and can be null; then the elo delta prints
                // empty and the prizes fall back to an empty array.
                var call = MenuPrefabs.Get<CallBattleEnd>(endMenu, "callBattle");
                Console.WriteLine($"End menu shown: {endMenu.gameObject.activeInHierarchy}; server: elo delta {call?.eloDelta}, prizes: " +
                    string.Join(", ", (call?.battleEndGacha ?? new GachaPrizesModel[0]).Select(p => $"{p.value} {p.json}")));
            }
        }

        /// <summary>The project's other installers, as the scene and project contexts run them.</summary>
        private static void InstallCoreSystems(DiContainer container)
        {
            var debug = ScriptableObject.CreateInstance<DebugSettings>();
            debug.WebCallEngineSettings = ScriptableObject.CreateInstance<WebCallJsonEngineSettings>();
            debug.AssertionSystem = ScriptableObject.CreateInstance<AssertionSystemSettings>();
            var funnel = ScriptableObject.CreateInstance<FunnelSystemInstaller>();
            // The funnel's private settings are set by reflection, with one funnel name.
            MenuPrefabs.Set(funnel, "_settings", new FunnelSettings { funnelNames = new[] { "organic" } });
            var context = new GameObject("SceneContext");
            var chat = context.AddComponent<DIChatInstaller>();
            chat.chatSettings = ScriptableObject.CreateInstance<ChatSettings>();
            chat.chatController = context.AddComponent<ChatController>();
            // Run in array order: each installer is injected first so its dependencies are filled,
            // then InstallBindings is called through dynamic, since the array holds object.
            foreach (var installer in new object[] { debug, funnel, chat, context.AddComponent<DIGachaInstaller>() })
            {
                container.Inject(installer);
                ((dynamic)installer).InstallBindings();
            }
        }

        /// <summary>
        /// The player plays the first card it can afford, and each unit's AI runs as its behavior tree does:
        /// attack the target in reach, else chase it, else walk on the enemy vehicle.
        /// </summary>
        private static void PlayerAndUnitsAct(BattleScene scene)
        {
            // At most one card is played per call, the first interactable one; with none the hand
            // is left as is.
            scene.Hand.FirstOrDefault(card => card.CanvasGroup.interactable)?.Play(PlayerDeployPoint);
            // The ToList copy fixes this pass's units, so units dying or appearing meanwhile don't
            // change the loop; those without AI or dead are skipped.
            foreach (var ai in scene.Battle.Characters.Select(unit => unit.AI).Where(ai => ai != null && ai.AmAlive).ToList())
            {
                ai.CalculateNewTarget();
                if (ai.IsCurrentTargetOnAttackRange())
                {
                    ai.Attack();
                }
                else if (ai.Model.Template.Type == ECardType.Character)
                {
                    // Only Character cards move, chasing a valid target or else the enemy vehicle;
                    // other types just attack when in range.
                    if (ai.IsCurrentTargetValid()) ai.ChaseCurrent();
                    else ai.ChaseEnemyVehicle();
                }
            }
        }
    }
}
