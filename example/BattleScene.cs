/*
 * Assembles a playable bot battle without loading a scene. The constructor runs the game's
 * installer into a fresh container, then builds the menus and the multiplayer object, the scene
 * settings, and the battle root with its child controllers and menu, injecting each group once its
 * components are attached. Callers start a battle with StartBotBattle, or with PrepareBot plus Act
 * steps, and advance it with Run, Act or PlayToEnd, which all step EngineLoop in fixed frames.
 * Deployments, spell casts and card plays seen on the bus are collected in Events for inspection.
 */
using System;
using System.Collections.Generic;
using GameServer;
using HutongGames.PlayMaker;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.Core.Analytics;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar;
using Zaltanix.ZombiesWar.Controllers;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Gameplay.Explosions;
using Zaltanix.ZombiesWar.Gameplay.Spawn;
using Zaltanix.ZombiesWar.Gameplay.Spells;
using Zaltanix.ZombiesWar.Gameplay.Turrets;
using Zaltanix.ZombiesWar.Model.Battle.Events;
using Zaltanix.ZombiesWar.Multiplayer;
using Zaltanix.ZombiesWar.PlayMaker.Actions;
using Zaltanix.ZombiesWar.Settings;
using Zaltanix.ZombiesWar.Ui;
using Zaltanix.ZombiesWar.Ui.Menus;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.ZombiesWar.Ui.Widgets.Cards;
using Zaltanix.Core.Game.Utils;
using Zaltanix.ZombiesWar.Controllers.User;
using Zaltanix.ZombiesWar.Systems;
using ZombiesWar.Systems.Tutorial;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.controllers;
using zaltanix.kernel;
using Zaltanix.ZombiesWar.Utils.Localization;
using Zenject;
using ZombiesWar.Ui.Widgets;
using static ZombiesWar.Example.MenuPrefabs;
using static ZombiesWar.Example.UnitPrefabs;
using PlayerSettings = Zaltanix.ZombiesWar.Settings.Battle.SceneSettings.PlayerSettings;

namespace ZombiesWar.Example
{
    /// <summary>
    /// A bot battle as the battle scene and its prefabs hold it, built in code: BattleController
    /// with its controllers, both sides' scene settings (camera, spawn area, vehicle points, turret
    /// mounts, a fixed spawn point), the battle menu, the unit, spell and card prefabs, and the
    /// MultiplayerMachine; everything injected through one container bound as the game binds it,
    /// against the game server stand-in. Time moves with Run; PlayMaker actions run with Act.
    /// </summary>
    public sealed class BattleScene : IDisposable
    {
        /// <summary>
        /// Seconds per simulated frame for every EngineLoop.Step made here; 20 frames make one
        /// second.
        /// </summary>
        public const float Frame = 0.05f;

        /// <summary>
        /// One container for the whole scene: Install fills it with the game's bindings, and every
        /// object built here is injected from it, so they all resolve the same services.
        /// </summary>
        public readonly DiContainer Container = new DiContainer();
        /// <summary>
        /// The server host starts while the field initializers run, before the constructor body;
        /// Dispose stops it.
        /// </summary>
        public readonly GameServerHost Server = GameServerHost.Start();
        public readonly BattleData Data;
        public readonly IMessageBus Bus;
        public readonly AnalyticsRecorder Analytics;
        /// <summary>
        /// Grows in arrival order with the three event types the constructor subscribes to; nothing
        /// here clears it.
        /// </summary>
        public readonly List<IMessageBusEvent> Events = new List<IMessageBusEvent>();
        public readonly BattleController Battle;
        public readonly MultiplayerMachine Machine;
        public readonly MenuMultiplayerEvents Receiver;
        public readonly ZombiesWarMenuProvider Menus;
        public readonly SceneSettings Settings;
        /// <summary>
        /// The four card slots, created in BuildControllers and given to the deck as its _slots.
        /// </summary>
        public readonly CardWidget[] Hand = new CardWidget[4];

        /// <summary>
        /// The player Install added to the server host; the installer was given its session.
        /// </summary>
        public Player ServerPlayer { get; private set; }

        public BattleScene()
        {
            // EngineLoop is reset before anything is built, so this scene's frames start from a
            // reset loop.
            EngineLoop.Reset();
            // Install must run before the Resolve calls, because BattleData, the bus and the
            // analytics provider all come from the installer's bindings.
            ServerPlayer = Install(Container, Server);
            Data = Container.Resolve<BattleData>();
            Bus = Container.Resolve<IMessageBus>();
            // This cast throws InvalidCastException if the bound provider is not an
            // AnalyticsRecorder.
            Analytics = (AnalyticsRecorder)Container.Resolve<IAnalyticsProvider>();

            // The battle's four menus are added to the common menus that BuildMenus always
            // creates.
            Menus = MenuPrefabs.BuildMenus(Container, typeof(EndBattleMenu), typeof(ArenaMenu), typeof(StartBattleMenu), typeof(LoadingPVE));
            var endMenu = MenuPrefabs.Menu<EndBattleMenu>(Menus);
            Set(endMenu, "_splashImages", new Image[0]);
            // The searching label was created by Fill as a bare child holding a CanvasGroup; the
            // text and LocalizedLabel components are added here, before the menus are injected.
            var searching = MenuPrefabs.Get<CanvasGroup>(MenuPrefabs.Menu<ArenaMenu>(Menus), "searchingRivalsLabel").gameObject;
            searching.AddComponent<TextMeshProUGUI>();
            searching.AddComponent<LocalizedLabel>();
            // Menus are injected only after every component is added, so the added label
            // components get injected as well.
            Container.InjectGameObject(Menus.gameObject);
            // The machine and its menu event receiver share one GameObject that carries a
            // PhotonView; the receiver's status text is a child of that object.
            var machine = new GameObject("Multiplayer", typeof(PhotonView));
            Machine = machine.AddComponent<MultiplayerMachine>();
            Receiver = machine.AddComponent<MenuMultiplayerEvents>();
            Receiver.text = Child<TextMeshProUGUI>(machine, "Status", typeof(RectTransform));
            Container.InjectGameObject(machine);

            Settings = BuildSceneSettings();
            var root = new GameObject("Battle");
            Battle = root.AddComponent<BattleController>();
            // The BattleController is bound before the root and settings are injected, so anything
            // injected below that asks for it receives this instance.
            Container.BindInstance(Battle);
            BuildControllers(root);
            BuildMenu(root);
            // Injection waits until BuildControllers and BuildMenu have attached every child
            // component; the scene settings are injected after the battle root.
            Container.InjectGameObject(root);
            Container.InjectGameObject(Settings.gameObject);

            // Events.Add is passed directly as the handler, so every published event of these
            // three types is appended.
            Bus.Subscribe<CharacterDeployedEvent>(Events.Add);
            Bus.Subscribe<SpellCastedEvent>(Events.Add);
            Bus.Subscribe<CardWidget.CardPlayedEvent>(Events.Add);
        }

        /// <summary>
        /// The FSM that BuildControllers attached to the battle root.
        /// </summary>
        public PlayMakerFSM Fsm => Battle.PlayMakerFsm;

        public void Dispose()
        {
            // Only the server host is disposed; the GameObjects built here are not destroyed.
            Server.Dispose();
        }

        /// <summary>
        /// The player's bot battle up to the start: the machine makes the bot, then the battle's
        /// steps run as its FSM runs them, the given setup steps before the factions are made.
        /// </summary>
        public void StartBotBattle(params FsmStateAction[] setup)
        {
            // PrepareBot runs before the setup steps, so each step acts on an already initialized
            // battle.
            PrepareBot();
            foreach (var step in setup)
            {
                Act(step);
            }
            Act(new CreateFactions());
            // 1.5 s of frames (30 at 0.05 s) pass between creating the factions and dealing the
            // initial hand.
            Run(1.5f);
            // With WaitForAnimation set, Act keeps stepping until the action reports Finished or
            // its 10 s limit passes.
            Act(new CreateInitialHand { WaitForAnimation = true });
            Act(new StartBattle());
        }

        /// <summary>
        /// The lobby's part: the machine makes the bot and delivers its data, the battle scene is
        /// entered with a battle token, then the battle initializes.
        /// </summary>
        public void PrepareBot()
        {
            // One frame is stepped first: as MenuPrefabs notes, the menu provider sets its menus
            // up in Start, which needs a step after injection.
            EngineLoop.Step(Frame);
            // The order matters: Init, then StartBot, then the receiver's preparing-visuals
            // handler, then Battle.Initialize on the prepared bot.
            Machine.Init();
            Machine.StartBot();
            Receiver.OnStartPreparingVisuals();
            Battle.Initialize();
        }

        /// <summary>
        /// Steps the started battle until it asks its FSM to finish (at most maxSeconds), running
        /// afterEachFrame between frames, then runs the FSM's FinishBattle step: the end call and
        /// the end menu. False if it never ended.
        /// </summary>
        public bool PlayToEnd(float maxSeconds, Action afterEachFrame = null)
        {
            // The finish event is checked before every frame, so an already finished battle steps
            // no frames. At 0.05 s a frame, a maxSeconds of 2 allows about 40 frames.
            for (var elapsed = 0f; !Fsm.ReceivedEvents.Contains("ZOMBIEWAR / FINISH_BATTLE"); elapsed += Frame)
            {
                if (elapsed >= maxSeconds)
                {
                    // FinishBattle is skipped on this path, so neither the end call nor the end
                    // menu happens.
                    return false;
                }
                EngineLoop.Step(Frame);
                // The callback runs after the step, so the caller sees the state that frame
                // produced.
                afterEachFrame?.Invoke();
            }
            Act(new FinishBattle());
            return true;
        }

        public void Run(float seconds)
        {
            // The 0.001 margin absorbs float error in elapsed: Run(1.5f) steps 30 frames rather
            // than a 31st when thirty sums of 0.05f land just under 1.5. Zero or negative seconds
            // step nothing.
            for (var elapsed = 0f; elapsed < seconds - 0.001f; elapsed += Frame)
            {
                EngineLoop.Step(Frame);
            }
        }

        /// <summary>
        /// Runs a PlayMaker action as its FSM does: injected, OnEnter, then OnUpdate once per
        /// frame until it finishes (at most maxSeconds).
        /// </summary>
        public T Act<T>(T action, float maxSeconds = 10f) where T : FsmStateAction
        {
            // Injection comes first, so the action's injected fields are set before OnEnter uses
            // them.
            Container.Inject(action);
            action.OnEnter();
            // An action that finishes inside OnEnter gets no frame and no OnUpdate. Otherwise each
            // pass steps a frame and then calls OnUpdate; if the action is still unfinished after
            // about 200 frames at the default 10 s, it is returned as it is, and callers can check
            // Finished.
            for (var elapsed = 0f; !action.Finished && elapsed < maxSeconds; elapsed += Frame)
            {
                EngineLoop.Step(Frame);
                action.OnUpdate();
            }
            return action;
        }

        public CharacterGameplayController Unit(int guid) => Battle.Characters.FindCharacterController(guid);

        /// <summary>
        /// Runs the game's installer into the container against the server stand-in, with a new
        /// player of its own.
        /// </summary>
        public static Player Install(DiContainer container, GameServerHost server)
        {
            // Each call adds a new server player, so each scene plays under its own session.
            var player = server.AddPlayer();
            var installer = new GameObject("Installer").AddComponent<ZombiesWarInstaller>();
            // The installer's private URL and session fields are set by reflection before binding,
            // pointing it at this server host and the new player.
            Set(installer, "_serverUrl", server.Url);
            Set(installer, "_session", player.Session);
            // The installer gets its own dependencies from the container first, then
            // InstallBindings fills that same container.
            container.Inject(installer);
            installer.InstallBindings();
            return player;
        }

        #region Scene

        private static SceneSettings BuildSceneSettings()
        {
            var scene = new GameObject("SceneSettings");
            var settings = scene.AddComponent<SceneSettings>();
            // A gets sign -1 and B gets +1; Side mirrors every position on z by that sign.
            settings.PlayerA = Side(scene, "A", -1);
            settings.PlayerB = Side(scene, "B", 1);
            settings.ScenePlane = Child<SpawnArea>(scene, "ScenePlane");
            // The plane is scaled 12 on x and 40 on z, the long axis along which the two sides
            // face each other.
            settings.ScenePlane.transform.localScale = new Vector3(12, 1, 40);
            settings.LightContainer = new GameObject("Lights").transform;
            // Tagged MainCamera so that Camera.main finds this camera; each side's own camera is
            // deactivated in Side.
            var main = new GameObject("Main Camera").AddComponent<Camera>();
            main.tag = "MainCamera";
            return settings;
        }

        /// <summary>
        /// A side at the end of the field its sign points to (A at -z, B at +z), facing the other.
        /// </summary>
        private static PlayerSettings Side(GameObject scene, string name, int sign)
        {
            var side = new GameObject("Player" + name);
            side.transform.SetParent(scene.transform);
            // LookRotation of (0,0,-sign) turns each side toward the other: A (sign -1) looks
            // toward +z and B toward -z.
            var facing = Quaternion.LookRotation(new Vector3(0, 0, -sign));
            // For A (sign -1), the vehicle spawns at z -22 and stops at z -16, the turrets mount
            // at x ±5, z -12, and the fixed spawn point sits at z -10. B mirrors all of these at
            // positive z.
            var settings = new PlayerSettings
            {
                Camera = Child<Camera>(side, "Camera"),
                SpawnArea = Child<SpawnArea>(side, "SpawnArea"),
                VehicleSpawnPoint = Point(side, "VehicleSpawn", new Vector3(0, 0, 22 * sign), facing),
                VehicleFinalPoint = Point(side, "VehicleFinal", new Vector3(0, 0, 16 * sign), facing),
                TurretMounts = new[]
                {
                    Point(side, "TurretLeft", new Vector3(-5, 0, 12 * sign), facing).gameObject.AddComponent<TurretMount>(),
                    Point(side, "TurretRight", new Vector3(5, 0, 12 * sign), facing).gameObject.AddComponent<TurretMount>()
                },
                FixedSpawnPoints = new[] { Point(side, "Fixed", new Vector3(0, 0, 10 * sign), facing).gameObject.AddComponent<FixedSpawnPoint>() },
                LightRotation = new Vector3(50, 30 * sign, 0)
            };
            settings.Camera.gameObject.SetActive(false);
            // The spawn area is centered at z ±6 and scaled 12 by 8, between the fixed spawn point
            // and the center of the field.
            settings.SpawnArea.transform.position = new Vector3(0, 0, 6 * sign);
            settings.SpawnArea.transform.localScale = new Vector3(12, 1, 8);
            // Each side's single fixed spawn point is given the type ZOMBIE through its private
            // _character field.
            Set(settings.FixedSpawnPoints[0], "_character", "ZOMBIE");
            return settings;
        }

        private static Transform Point(GameObject parent, string name, Vector3 position, Quaternion rotation)
        {
            var point = new GameObject(name).transform;
            point.SetParent(parent.transform);
            point.position = position;
            point.rotation = rotation;
            return point;
        }

        private void BuildControllers(GameObject root)
        {
            var battle = Battle;
            // Each controller lives on its own child of the battle root; the network controller's
            // child also carries a PhotonView.
            battle.PlayMakerFsm = root.AddComponent<PlayMakerFSM>();
            battle.Network = Child<NetworkController>(root, "Network", typeof(PhotonView));
            battle.Factions = Child<FactionsController>(root, "Factions");
            battle.Characters = Child<CharactersController>(root, "Characters");
            battle.VisualEffects = Child<VisualEffectsController>(root, "VisualEffects");
            battle.Explosions = Child<ExplosionsController>(root, "Explosions");
            battle.Spells = Child<SpellsController>(root, "Spells");
            battle.Resources = Child<BattleResourcesController>(root, "Resources");
            battle.Deck = Child<DeckController>(root, "Deck");
            battle.Areas = Child<AreasController>(root, "Areas");
            battle.Phases = Child<PhasesController>(root, "Phases");
            battle.Bot = Child<BotController>(root, "Bot");
            // The Phases, Bot and Factions references are private fields filled by reflection.
            Set(battle.Phases, "_battle", battle);
            Set(battle.Bot, "_battle", battle);
            Set(battle.Factions, "_charactersController", battle.Characters);
            Set(battle.Factions, "_networkController", battle.Network);
            // The two factions differ only in color; each gets its own activated vehicle health
            // bar.
            battle.Factions.PlayerFactionSettings = new FactionsController.FactionSettings { Color = Color.blue, HealthBar = VehicleBar() };
            battle.Factions.EnemyFactionSettings = new FactionsController.FactionSettings { Color = Color.red, HealthBar = VehicleBar() };

            var characters = battle.Characters;
            // One prefab is built per unit type, including the turrets and the vehicle, and all of
            // them are handed to the characters controller.
            SetupCharacters(characters, battle, Array.ConvertAll(new[] { "BIKER", "ROCKER", "RAPPER", "HOCKEY", "ZOMBIE", "NURSE",
                "SCENE_TURRET_MACHINEGUN", "VEHICLE_TURRET_MACHINEGUN", "VEHICLE" }, UnitPrefab));
            // Damage numbers come from a pool whose prefab is a UI text object.
            Set(battle.VisualEffects, "_numbersPool", Pool(battle.VisualEffects.gameObject, Prefab("Number", typeof(RectTransform), typeof(TextMeshProUGUI))));

            Set(battle.Spells, "_characters", characters);
            Set(battle.Spells, "_spellPrefabs", new[] { SpellPrefab("FIREBALL"), SpellPrefab("HEAL") });

            Set(battle.Resources, "_waterLabel", new GameObject("WaterLabel", typeof(RectTransform)).AddComponent<Text>());
            for (int i = 0; i < Hand.Length; i++)
            {
                // Each slot is a child of the deck object, with a cost label and a lock icon of
                // its own.
                Hand[i] = Child<CardWidget>(battle.Deck.gameObject, "Card" + i, typeof(RectTransform), typeof(CanvasGroup));
                Set(Hand[i], "_costLabel", Child<Text>(Hand[i].gameObject, "Cost", typeof(RectTransform)));
                Set(Hand[i], "_lockIcon", new GameObject("Lock"));
            }
            // The deck gets the same array as Hand, so Hand[i] is the widget in the deck's slot i.
            Set(battle.Deck, "_slots", Hand);
        }

        private void BuildMenu(GameObject root)
        {
            var canvas = new GameObject("Canvas", typeof(RectTransform));
            canvas.AddComponent<Canvas>();
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(1920, 1080);
            var menuObject = new GameObject("BattleMenu", typeof(RectTransform), typeof(CanvasGroup));
            menuObject.transform.SetParent(canvas.transform);
            var menu = menuObject.AddComponent<BattleMenu>();
            var animator = menuObject.AddComponent<BattleMenuAnimator>();
            menu._battleMenuAnimator = animator;
            // These four animator parts are children that hold a CanvasGroup; the next three are
            // bare RectTransform objects.
            foreach (var part in new[] { "player1Info", "player1Bar", "player2Info", "player2Bar" })
            {
                Set(animator, part, Child<CanvasGroup>(menuObject, part, typeof(RectTransform)).gameObject);
            }
            foreach (var part in new[] { "timer", "water", "deck" })
            {
                Set(animator, part, new GameObject(part, typeof(RectTransform)));
            }
            var info = Child<BattleInfoWidget>(menuObject, "Info", typeof(RectTransform));
            Set(info, "_timeLabel", Child<Text>(info.gameObject, "Time", typeof(RectTransform)));
            Set(menu, "_infoWidget", info);
            menu._playerTurretsCounter = Counter(menuObject, "PlayerTurrets");
            menu._enemyTurretsCounter = Counter(menuObject, "EnemyTurrets");
            var bubble = Child<MessageBubbleWidget>(menuObject, "Bubble", typeof(RectTransform));
            Set(bubble, "_label", Child<Text>(bubble.gameObject, "Text", typeof(RectTransform)));
            // The message bubble starts hidden.
            bubble.gameObject.SetActive(false);
            Set(menu, "_messageWidget", bubble);
            // The battle's menu and overlay UI are private fields, filled by reflection.
            Set(Battle, "_battleMenu", menu);
            Set(Battle, "_overlayUi", new GameObject("OverlayUi"));
            // The canvas is injected on its own because it is not a child of the battle root.
            Container.InjectGameObject(canvas);
        }

        private static HealthBar VehicleBar()
        {
            var bar = HealthBarPrefab();
            bar.SetActive(true);
            return bar.GetComponent<HealthBar>();
        }

        private static PlayerTurretsCounter Counter(GameObject menu, string name)
        {
            var counter = Child<PlayerTurretsCounter>(menu, name, typeof(RectTransform));
            // Each counter gets three icon objects, named for example PlayerTurrets1 to
            // PlayerTurrets3.
            Set(counter, "_icons", new[] { new GameObject(name + "1"), new GameObject(name + "2"), new GameObject(name + "3") });
            return counter;
        }

        #endregion

        #region Prefabs

        /// <summary>
        /// A unit as its prefab holds it, with an animator; the vehicle carries a turret mount.
        /// </summary>
        private static GameObject UnitPrefab(string type)
        {
            // NURSE has its own prefab builder; every other type is a CharacterPrefab with a
            // CharacterGameplayController.
            var prefab = type == "NURSE" ? NursePrefab() : CharacterPrefab<CharacterGameplayController>(type);
            // The view's animator field points at an Animator added to the same object.
            Set(prefab.GetComponent<CharacterGameplayView>(), "animator", prefab.AddComponent<Animator>());
            if (type == "VEHICLE")
            {
                // Only the vehicle gets a TurretMount child; the component itself is not kept
                // here.
                Child<TurretMount>(prefab, "Mount");
            }
            return prefab;
        }

        private static SpellView SpellPrefab(string type)
        {
            var prefab = Prefab(type, typeof(Rigidbody));
            var view = prefab.AddComponent<SpellView>();
            // The view's _area is built on the spell prefab itself.
            Set(view, "_area", Area(prefab, null));
            return view;
        }

        #endregion
    }
}
