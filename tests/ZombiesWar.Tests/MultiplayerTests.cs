/*
 * Drives the multiplayer machine, its event receiver, Photon matchmaking and the battle's
 * PlayMaker actions on a BattleScene, then checks the FSM events, BattleData fields and menus each
 * step leaves behind. Each test builds its own scene inside a using block, so the scene is
 * disposed at the end. Timed behaviour only happens when simulated time is advanced with
 * EngineLoop.Step or scene.Run, so every timeout and delay asserted here is measured in those
 * seconds. Wherever StartBot or StartMatchmaking is called, Machine.Init is called just before it.
 */
using System.Linq;
using ExitGames.Client.Photon;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using Xunit;
using Zaltanix.Core.Analytics;
using Zaltanix.ZombieWar.Gameplay;
using Zaltanix.ZombiesWar;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Multiplayer;
using Zaltanix.ZombiesWar.PlayMaker.Actions;
using Zaltanix.ZombiesWar.Ui;
using Zaltanix.ZombiesWar.Ui.Menus;
using Zaltanix.ZombiesWar.User;
using Zaltanix.ZombiesWar.Utils.Localization;
using zaltanix.coreserver.calls;
using ZombiesWar.Example;

namespace ZombiesWar.Tests
{
    /// <summary>
    /// The bot opponent, the handshake, matchmaking, the lobby's multiplayer events and
    /// the battle's PlayMaker steps, on the scene BattleScene builds.
    /// </summary>
    public class MultiplayerTests
    {
        /// <summary>
        /// Forces a bot match with a fixed level and a forced lose result. StartBot must then pick
        /// the bot for streak 0 and build its name, elo and deck, leave the forced settings
        /// untouched, and publish the bot as the rival.
        /// </summary>
        [Fact]
        public void StartBotMakesABotForTheStreakAndDeliversItAsTheRival()
        {
            using (var scene = new BattleScene())
            {
                // One BattleScene.Frame is stepped before the machine is initialised.
                EngineLoop.Step(BattleScene.Frame);
                var data = scene.Data;
                data.ForceBot = true;
                data.levelPrefab = "TUTORIAL";
                data.IsResultForced = true;
                data.ForcedResult = BattleData.ResultType.Lose;
                scene.Machine.Init();
                scene.Machine.StartBot();

                // Streak 0 picks BOT_ROOKIE (streaks up to 2): forced ZOMBIE first, HEAL forgotten,
                // NURSE locked in the first arena, so the six cards the arena allows.
                Assert.Equal("BOT_ROOKIE", data.SelectedBot);
                // The name is one of two prefixes, then a '#', then exactly four more characters.
                Assert.Matches("^(Rookie|Rusty)#.{4}$", data.botName);
                // The bot's elo falls in 990..1009, a band that contains the local player's 1000.
                Assert.InRange(data.botElo, 990, 1009);
                Assert.Equal("ZOMBIE", data.botDeck[0]);
                // The deck is sorted so this check ignores draw order; only position 0 is pinned,
                // by the assertion above.
                Assert.Equal(new[] { "BIKER", "FIREBALL", "HOCKEY", "RAPPER", "ROCKER", "ZOMBIE" }, data.botDeck.OrderBy(c => c));
                Assert.All(data.botDeckLevel.Values, level => Assert.InRange(level, 0, 2));
                // The level, the forced flag and the forced result set before StartBot come
                // through unchanged.
                Assert.Equal("TUTORIAL", data.levelPrefab);
                Assert.True(data.IsResultForced);
                Assert.Equal(BattleData.ResultType.Lose, data.ForcedResult);
                Assert.True(data.IsBot);
                // Against the bot the local player is given side 0.
                Assert.Equal(0, data.MySide);

                // The rival's id is the selected bot key prefixed with "BOT-", and its name and
                // elo mirror the bot fields in BattleData.
                var rival = scene.Machine.GetRivalData<MultiplayerPlayerData>();
                Assert.Equal("BOT-BOT_ROOKIE", rival.Id);
                Assert.Equal(data.botName, rival.Name);
                Assert.Equal(data.botElo, rival.Elo);
                Assert.Equal(2, scene.Machine.LastPlayerRival);
                // StartBot itself raises ALL DATA READY on the FSM, with no handshake call in
                // between.
                Assert.Contains("MULTIPLAYER / ALL DATA READY", scene.Fsm.ReceivedEvents);
            }
        }

        /// <summary>
        /// Three solo wins made through real server calls raise the streak to 3. PrepareBot then
        /// picks BOT_VETERAN instead of the BOT_ROOKIE chosen at streak 0.
        /// </summary>
        [Fact]
        public void TheStreakTheServerAnswersAfterWinsPicksTheBot()
        {
            using (var scene = new BattleScene())
            {
                var calls = scene.Container.Resolve<CallFactory>();
                // Each end call follows its own start call, because the end call spends the token
                // that the start call hands out.
                for (var win = 0; win < 3; win++)
                {
                    var start = calls.Create<CallBattleStartSolo>();
                    start.Elo = 1000;
                    start.Call();
                    var end = calls.Create<CallBattleEndSolo>();
                    end.victory = "true";
                    end.Call();
                }

                // The streak is read from the local user model, which shows that the server's
                // answer was copied to the client.
                Assert.Equal(3, scene.Container.ResolveId<ZombiesWarUserModel>("localplayer").streak);
                scene.PrepareBot();
                Assert.Equal("BOT_VETERAN", scene.Data.SelectedBot);
            }
        }

        /// <summary>
        /// Walks the handshake step by step: START only after SetMachineStarted, ALL PLAYERS READY
        /// on ready, the five-second ready timeout unless rival data arrives, the online ready
        /// rule, the bot forcing rule and the four control events. A second scene then aborts a bot
        /// battle.
        /// </summary>
        [Fact]
        public void TheHandshakeBroadcastsItsStepsAndTimesOut()
        {
            using (var scene = new BattleScene())
            {
                EngineLoop.Step(BattleScene.Frame);
                var machine = scene.Machine;
                var events = scene.Fsm.ReceivedEvents;
                machine.Init();
                machine.StartMatchmaking(new MultiplayerPlayerData("ME", "Me", 1000, "Without clan", 1));
                // Half a second without SetMachineStarted raises no START, so START waits for that
                // call.
                scene.Run(0.5f);
                Assert.DoesNotContain("MULTIPLAYER / START", events);
                machine.SetMachineStarted();
                scene.Run(0.2f);
                // Single also proves START is raised exactly once, not once per frame.
                Assert.Single(events, e => e == "MULTIPLAYER / START");

                machine.SendReady();
                Assert.Contains("MULTIPLAYER / ALL PLAYERS READY", events);
                events.Clear();
                // After the list is cleared, SendLocalData adds exactly one more ALL PLAYERS READY
                // and nothing else.
                machine.SendLocalData();
                Assert.Equal(new[] { "MULTIPLAYER / ALL PLAYERS READY" }, events);

                // The timeout fires between 4.9 and 5.1 seconds after StartReadyTimeout.
                machine.StartReadyTimeout();
                scene.Run(4.9f);
                Assert.DoesNotContain("MULTIPLAYER / READY TIMEOUT", events);
                scene.Run(0.2f);
                Assert.Contains("MULTIPLAYER / READY TIMEOUT", events);

                events.Clear();
                machine.StartReadyTimeout();
                // Rival data for player 2 arriving after the timer starts stops it: six seconds
                // then pass with no timeout event.
                machine.PlayerData(2, JsonConvert.SerializeObject(new MultiplayerPlayerData("RIVAL", "Rival", 1150, "Clan", 3)));
                scene.Run(6f);
                Assert.DoesNotContain("MULTIPLAYER / READY TIMEOUT", events);
                // The delta is the rival's 1150 minus the 1000 that was passed to
                // StartMatchmaking.
                Assert.Equal(150, machine.GetEloDelta());

                // Online every required player must be ready.
                scene.Data.IsOnline = true;
                // Init runs again once online. After it, Ready(1) alone raises nothing and only
                // Ready(2) completes the set.
                machine.Init();
                events.Clear();
                machine.Ready(1);
                Assert.Empty(events);
                machine.Ready(2);
                Assert.Equal(new[] { "MULTIPLAYER / ALL PLAYERS READY" }, events);

                var user = scene.Container.ResolveId<ZombiesWarUserModel>("localplayer");
                // At the fresh user's streak of 0 the bot is forced. A streak of 1 lifts that, and
                // ForceBot forces it again whatever the streak is.
                Assert.True(machine.IsBotForced());
                user.streak = 1;
                Assert.False(machine.IsBotForced());
                scene.Data.ForceBot = true;
                Assert.True(machine.IsBotForced());

                events.Clear();
                // Each control call raises its own event, in the order the calls are made.
                machine.Reset();
                machine.Cancel();
                machine.CancelSearch();
                machine.Disconnect();
                Assert.Equal(new[] { "MULTIPLAYER / RESET", "MULTIPLAYER / CANCEL", "MULTIPLAYER / CANCEL SEARCH", "MULTIPLAYER / DISCONNECT" }, events);
            }

            // A fresh scene aborts a started bot battle, which must return to the main menu and
            // leave the server without that battle.
            using (var scene = new BattleScene())
            {
                scene.StartBotBattle();
                scene.Machine.AbortMultiplayer();
                Assert.True(MenuPrefabs.Menu<MainMenu>(scene.Menus).IsShown);
                // The server dropped the battle: its token no longer cancels anything.
                bool refused = false;
                scene.Container.Resolve<CallFactory>().Create<CallBattleCancel>().Call(null, rq => refused = true);
                Assert.True(refused);
            }
        }

        /// <summary>
        /// With streak 2 the search centre moves up. The first JoinRandomRoom misses a room listed
        /// at 1120 and the second finds it. CreateRoom lists the centre 1020 under C0 in an SQL
        /// lobby, and the search budget reports itself spent after the loop's four checks.
        /// </summary>
        [Fact]
        public void MatchmakingListsItsEloAndWidensItsSearchUntilItsIterationsAreUsed()
        {
            using (var scene = new BattleScene())
            {
                // Elo 1000 and streak 2 at 10 a streak: the search centre is 1020, the window 920..1120.
                scene.Container.ResolveId<ZombiesWarUserModel>("localplayer").streak = 2;
                var machine = scene.Machine;
                scene.Data.IsOnline = true;
                machine.Init();
                PhotonNetwork.ConnectUsingSettings(machine.GetProtocolVersion());
                // Opens a rival room whose C0 is 1120, the top edge of the 920..1120 window.
                PhotonCloud.OpenRoom("rival", new TypedLobby("zwar", LobbyType.SqlLobby), new Hashtable { { "C0", 1120 } }, 2);
                machine.JoinRandomRoom();
                // The first search does not reach that room and the second one does, so each
                // JoinRandomRoom call widens the range.
                Assert.False(PhotonNetwork.inRoom);
                Assert.False(machine.MaxSearchIterationsReached);
                machine.JoinRandomRoom();
                Assert.Equal("rival", PhotonNetwork.room.Name);

                // Disconnecting and reconnecting leaves the joined room before a new one is
                // created.
                PhotonNetwork.Disconnect();
                PhotonNetwork.ConnectUsingSettings(machine.GetProtocolVersion());
                machine.CreateRoom();
                // The created room carries the search centre, 1020, not the local elo of 1000.
                Assert.Equal(1020, PhotonNetwork.room.CustomProperties["C0"]);
                Assert.Equal(new[] { "C0" }, PhotonNetwork.room.PropertiesListedInLobby);
                Assert.Equal(LobbyType.SqlLobby, PhotonNetwork.lobby.Type);
                // The new room also shows up in the lobby's room list.
                Assert.Contains(PhotonNetwork.GetRoomList(), room => room.Name == PhotonNetwork.room.Name);

                // net_elo_iterations is 5: four are left.
                for (int i = 0; i < 4; i++)
                {
                    Assert.False(machine.MaxSearchIterationsReached);
                }
                Assert.True(machine.MaxSearchIterationsReached);
            }
        }

        /// <summary>
        /// Calls each receiver callback directly and checks its effects: status text, side changes,
        /// arena menu widgets, the search timeout, and battle token requests for both the bot and
        /// the online case.
        /// </summary>
        [Fact]
        public void TheLobbyEventsShowTheirStatusSetTheSideAndAskForTheBattleToken()
        {
            using (var scene = new BattleScene())
            {
                EngineLoop.Step(BattleScene.Frame);
                var receiver = scene.Receiver;
                var data = scene.Data;
                var arena = (ArenaMenu)scene.Menus.TransitionTo(ZombiesWarMenuProvider.MenuType.ArenaMenu);
                // The machine's eventReceiver is the scene's receiver, so machine events reach the
                // callbacks tested here.
                Assert.Same(receiver, scene.Machine.eventReceiver);

                receiver.OnInitialized();
                Assert.Equal("Inicializando red", receiver.text.text);
                data.MySide = 0;
                receiver.OnConnecting();
                // OnConnecting resets the side to -1, the value that OnMatchJoined treats as no
                // side given yet.
                Assert.Equal(-1, data.MySide);
                Assert.Equal("Conectando...", receiver.text.text);
                receiver.OnConnected();
                Assert.Equal("Conectado. Buscando partida...", receiver.text.text);

                receiver.OnMatchCreated();
                // The player who creates a match takes side 0.
                Assert.Equal(0, data.MySide);
                Assert.Equal("Partida creada, esperando rival", receiver.text.text);
                // About four seconds with no rival makes the created match cancel its search
                // through the FSM.
                scene.Run(4.1f);
                Assert.Contains("MULTIPLAYER / CANCEL SEARCH", scene.Fsm.ReceivedEvents);

                data.MySide = -1;
                receiver.OnMatchJoined();
                // The player who joins takes side 1 when no side was set, and the arena's
                // searching label switches to the localized RIVAL_FOUND.
                Assert.Equal(1, data.MySide);
                Assert.Equal("Partida encontrada", receiver.text.text);
                Assert.Equal(LocalizationSystem.Localize("RIVAL_FOUND", LocalizationSystem.ECategory.UI),
                    MenuPrefabs.Get<CanvasGroup>(arena, "searchingRivalsLabel").GetComponent<TextMeshProUGUI>().text);
                // A side already given is kept.
                data.MySide = 0;
                receiver.OnMatchJoined();
                Assert.Equal(0, data.MySide);

                receiver.OnShowCancelButton();
                Assert.True(MenuPrefabs.Get<UnityEngine.UI.Button>(arena, "CancelArenaButton").gameObject.activeSelf);
                receiver.OnCancelled();
                // OnCancelled hides the cancel button within 0.3 seconds of running.
                scene.Run(0.3f);
                Assert.False(MenuPrefabs.Get<UnityEngine.UI.Button>(arena, "CancelArenaButton").gameObject.activeSelf);

                receiver.OnAllInfoReady();
                Assert.Equal("Entrando en la batalla", receiver.text.text);
                receiver.OnAllPlayersReady();
                Assert.Equal("Ready!", receiver.text.text);
                // OnAllPlayersReady also marks the match as ready in BattleData.
                Assert.True(data.IsMatchReady);

                receiver.OnStartPreparingPVEVisuals();
                Assert.True(MenuPrefabs.Menu<LoadingPVE>(scene.Menus).IsShown);

                // Against the bot: the versus screen, the battle scene and a solo token.
                scene.Machine.Init();
                scene.Machine.StartBot();
                // With the bot started, OnStartPreparingVisuals opens the versus screen with the
                // local name and 1000 elo, stops Photon's message queue, and fetches a solo battle
                // token.
                receiver.OnStartPreparingVisuals();
                var versus = MenuPrefabs.Menu<StartBattleMenu>(scene.Menus);
                Assert.True(versus.IsShown);
                Assert.Equal("Player", MenuPrefabs.Text(versus, "_playerNameLabel"));
                Assert.Equal("1000", MenuPrefabs.Text(versus, "_playerEloLabel"));
                Assert.Equal(data.botElo.ToString(), MenuPrefabs.Text(versus, "_rivalEloLabel"));
                Assert.False(PhotonNetwork.isMessageQueueRunning);
                var soloToken = data.LastBattleToken;
                Assert.False(string.IsNullOrEmpty(soloToken));

                // Online the token is asked against the rival's id.
                var rival = scene.Server.AddPlayer();
                data.IsOnline = true;
                // The rival is a player the server knows, so the online start call can name it;
                // its data arrives as player 3's.
                scene.Machine.PlayerData(3, JsonConvert.SerializeObject(new MultiplayerPlayerData(rival.Id, "Rival", rival.Elo, "Clan", 2)));
                receiver.OnStartPreparingVisuals();
                Assert.Equal("Rival", MenuPrefabs.Text(versus, "_rivalNameLabel"));
                Assert.False(string.IsNullOrEmpty(data.LastBattleToken));
                // A second token is issued, and it differs from the solo one.
                Assert.NotEqual(soloToken, data.LastBattleToken);
            }
        }

        /// <summary>
        /// Runs each PlayMaker action through scene.Act on a bot battle and checks what it did.
        /// This covers turret and vehicle types, the forced deck and draw, faction creation,
        /// initial hand timing, the UI reveal steps, play states, a spawned horde, water waits,
        /// card locks, character speech, an analytics event and the end menu.
        /// </summary>
        [Fact]
        public void TheBattlesPlayMakerStepsRunAsTheFsmRunsThem()
        {
            using (var scene = new BattleScene())
            {
                var battle = scene.Battle;
                var data = scene.Data;
                scene.PrepareBot();
                scene.Act(new SetVehicleType { VehicleType = "VEHICLE", Faction = EFaction.Enemy });
                scene.Act(new SetTurretType { TurretType = "VEHICLE_TURRET_MACHINEGUN", Faction = EFaction.Player });
                scene.Act(new SetVehicleTurretType { TurretType = "SCENE_TURRET_MACHINEGUN", Faction = EFaction.Enemy });
                Assert.Equal("VEHICLE_TURRET_MACHINEGUN", data.PlayerTurretsType);
                Assert.Equal("SCENE_TURRET_MACHINEGUN", data.EnemyVehicleTurretType);
                scene.Act(new SetupDeck { CardLibrary = new[] { "BIKER", "ZOMBIE", "HOCKEY", "ROCKER", "RAPPER" } });
                scene.Act(new SetupInitialCardDraw { InitialDraw = new[] { "HOCKEY", "ZOMBIE", "BIKER", "ROCKER" } });
                // Once the library and the initial draw are set, the deck is flagged as forced.
                Assert.True(data.IsDeckForced);

                scene.Act(new CreateFactions());
                // Each faction gets three turrets: the player's of the type SetTurretType set, the
                // enemy's of the vehicle turret type.
                Assert.Equal(3, battle.Characters.Count(u => u.Model.Faction == battle.PlayerFaction && u.Model.TemplateId == "VEHICLE_TURRET_MACHINEGUN"));
                Assert.Equal(3, battle.Characters.Count(u => u.Model.Faction == battle.EnemyFaction && u.Model.TemplateId == "SCENE_TURRET_MACHINEGUN"));
                scene.Run(1.5f);

                float start = Time.time;
                // Without WaitForAnimation the action finishes in the same frame, so no simulated
                // time passes.
                scene.Act(new CreateInitialHand { WaitForAnimation = false });
                Assert.Equal(start, Time.time);
                // The hand follows the order of the forced initial draw.
                Assert.Equal(new[] { "HOCKEY", "ZOMBIE", "BIKER", "ROCKER" }, battle.Deck.CardsInHand.Select(c => c.id));
                scene.Act(new CreateInitialHand { WaitForAnimation = true });
                // Waiting for the animation takes roughly 0.55 to 0.7 simulated seconds.
                Assert.InRange(Time.time - start, 0.55f, 0.7f);

                var menu = battle.BattleMenu;
                scene.Act(new ShowTopUi());
                Assert.Equal(1f, MenuPrefabs.Get<GameObject>(menu._battleMenuAnimator, "player1Info").GetComponent<CanvasGroup>().alpha);
                Assert.True(GameObject.Find("PlayerTurrets3").activeSelf);
                scene.Act(new ShowBottomUi());
                // The deck panel ends at y = 60, compared to three decimals.
                Assert.Equal(60f, ((RectTransform)MenuPrefabs.Get<GameObject>(menu._battleMenuAnimator, "deck").transform).anchoredPosition.y, 3);
                scene.Act(new ShowHealthBars());
                Assert.True(MenuPrefabs.Get<GameObject>(battle, "_overlayUi").activeSelf);
                scene.Act(new HideVehicle { Faction = EFaction.Enemy });
                Assert.False(battle.EnemyFaction.MainVehicle.gameObject.activeSelf);
                scene.Act(new ShowVehicle { Faction = EFaction.Enemy });
                Assert.True(battle.EnemyFaction.MainVehicle.gameObject.activeSelf);

                scene.Act(new StartBattle());
                Assert.True(battle.IsPlaying);
                // The bot is stopped right after the battle starts, before the pause, spawn and
                // water checks run.
                battle.Bot.StopBot();
                scene.Act(new PauseBattle());
                Assert.True(battle.IsPaused);
                scene.Act(new ResumeBattle());
                Assert.False(battle.IsPaused);

                int zombies = battle.Characters.Count(u => u.Model.Faction == battle.EnemyFaction && u.Model.TemplateId == "ZOMBIE");
                // Spawns three level 0 zombies around (0, 0, 5) within radius 1; they are counted
                // after 0.4 seconds of running.
                scene.Act(new SpawnHorde { Character = "ZOMBIE", Level = 0, Amount = 3, Position = new Vector3(0, 0, 5), Radius = 1, IsEnemy = true });
                scene.Run(0.4f);
                Assert.Equal(zombies + 3, battle.Characters.Count(u => u.Model.Faction == battle.EnemyFaction && u.Model.TemplateId == "ZOMBIE"));

                // HOCKEY costs 5: from no water at 0.4 a second that takes 12.5 s.
                battle.Resources.SpendWater(10);
                start = Time.time;
                scene.Act(new WaitForEnoughWater { Mode = WaitForEnoughWater.EMode.Specific, SpecificCardName = "HOCKEY", AdditionalWait = 0 }, 20);
                Assert.InRange(Time.time - start, 12.4f, 12.6f);
                start = Time.time;
                // In Any mode only about the 1 second of AdditionalWait elapses here.
                scene.Act(new WaitForEnoughWater { Mode = WaitForEnoughWater.EMode.Any, AdditionalWait = 1f, SpecificCardName = "" });
                Assert.InRange(Time.time - start, 0.95f, 1.1f);
                // An unknown card name makes the wait finish instead of blocking.
                Assert.True(scene.Act(new WaitForEnoughWater { Mode = WaitForEnoughWater.EMode.Specific, SpecificCardName = "NOBODY", AdditionalWait = 0 }).Finished);

                scene.Act(new SetInteractableCardsInHand { Slot1 = true, Slot2 = false, Slot3 = true, Slot4 = false });
                // Slots set to false are the locked ones, and a locked card is dimmed to half
                // alpha.
                Assert.Equal(new[] { false, true, false, true }, scene.Hand.Select(h => h.IsLocked));
                Assert.Equal(0.5f, scene.Hand[1].CanvasGroup.alpha);

                var zombie = battle.Characters.First(u => u.Model.TemplateId == "ZOMBIE" && !u.Model.IsDead);
                var bubble = MenuPrefabs.Get<Component>(menu, "_messageWidget").gameObject;
                start = Time.time;
                scene.Act(new CharacterTalk { CharacterGUID = zombie.Model.Id, MessageKey = "HELLO", Sheet = LocalizationSystem.ECategory.UI, Duration = 1f, WaitForHide = false, Offset = Vector2.zero });
                // Without WaitForHide the talk returns almost at once and leaves the bubble
                // showing the localized message.
                Assert.True(Time.time - start < 0.11f);
                Assert.True(bubble.activeSelf);
                Assert.Equal(LocalizationSystem.Localize("HELLO", LocalizationSystem.ECategory.UI), bubble.GetComponentInChildren<UnityEngine.UI.Text>().text);
                start = Time.time;
                scene.Act(new CharacterTalk { CharacterGUID = zombie.Model.Id, MessageKey = "HELLO", Sheet = LocalizationSystem.ECategory.UI, Duration = 1f, WaitForHide = true, Offset = Vector2.zero });
                // With WaitForHide the action lasts about its 1 second Duration, and a further 0.1
                // seconds hides the bubble.
                Assert.InRange(Time.time - start, 0.95f, 1.15f);
                scene.Run(0.1f);
                Assert.False(bubble.activeSelf);

                scene.Act(new SendDesignEvent { Name = "TUTORIAL:DONE", Categories = new[] { "Tutorial" } });
                // The design event is the last one the analytics recorder holds.
                var design = (DesignEvent)scene.Analytics.Events.Last();
                Assert.Equal("TUTORIAL:DONE", design.Name);
                Assert.Equal(new[] { "Tutorial" }, design.Categories);

                // With the result forced, FinishBattle stops play and shows the end battle menu.
                battle.ForceResult(true);
                scene.Act(new FinishBattle());
                Assert.False(battle.IsPlaying);
                Assert.True(MenuPrefabs.Menu<EndBattleMenu>(scene.Menus).IsShown);
            }
        }
    }
}
