/*
 * Runs one battle scene: it wires the per-feature sub-controllers, builds the player's and enemy's
 * factions with their turrets and starting units, ticks everything each frame, and decides and
 * reports the result. Zenject injection must come before Initialize, which must come before
 * CreateFactions and then StartGame, because each step reads state the previous one filled in: the
 * MessageBus, the chosen PlayerSettings, and the two factions. During play, network or bot
 * commands come in through the internal methods, which look up characters or spells by integer id
 * and quietly ignore unknown ids. A vehicle death, a timeout or a forced result ends in
 * DecideBattleResult or ForceResult, then FinishBattleFlow, then FinishGame, which sends the end
 * call to the server and opens the end menu.
 */
namespace Zaltanix.ZombiesWar.Controllers.Battle
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Zaltanix.Core.Analytics;
    using Zaltanix.Messaging;
    using Zaltanix.ZombieWar.Gameplay;
    using Zaltanix.ZombieWar.Model.Characters;
    using Zaltanix.ZombieWar.Settings;
    using Zaltanix.ZombiesWar.Ai.Bot;
    using Zaltanix.ZombiesWar.Characters;
    using Zaltanix.ZombiesWar.Gameplay;
    using Zaltanix.ZombiesWar.Gameplay.Characters;
    using Zaltanix.ZombiesWar.Gameplay.Explosions;
    using Zaltanix.ZombiesWar.Gameplay.Spawn;
    using Zaltanix.ZombiesWar.Gameplay.Turrets;
    using Zaltanix.ZombiesWar.Model;
    using Zaltanix.ZombiesWar.Model.Battle;
    using Zaltanix.ZombiesWar.Model.Battle.Events;
    using Zaltanix.ZombiesWar.Model.Decks;
    using Zaltanix.ZombiesWar.Model.Factions;
    using Zaltanix.ZombiesWar.Model.Spells;
    using Zaltanix.ZombiesWar.Multiplayer;
    using Zaltanix.ZombiesWar.Settings;
    using Zaltanix.ZombiesWar.Settings.Battle;
    using Zaltanix.ZombiesWar.Ui;
    using Zaltanix.ZombiesWar.Ui.Menus;
    using Zaltanix.ZombiesWar.Ui.Spells;
    using Zaltanix.ZombiesWar.Ui.Widgets;
    using Zaltanix.ZombiesWar.Ui.Widgets.Cards;
    using Zaltanix.ZombiesWar.User;
    using Zaltanix.ZombiesWar.Utils.Behaviours;
    using zaltanix.corebase;
    using zaltanix.coreserver.calls;
    using zaltanix.kernel;
    using DG.Tweening;
    using HutongGames.PlayMaker;
    using UnityEngine;
    using Zenject;
    using PlayerSettings = Zaltanix.ZombiesWar.Settings.Battle.SceneSettings.PlayerSettings;

    public class BattleController : MonoBehaviour, IEventListener, Zaltanix.ZombiesWar.Utils.Behaviours.IInitializable, IDisposable, IEventNotifier, Zenject.IInitializable
    {
        /// <summary>
        /// Static handle to the live scene instance. It is set in Awake and cleared in OnDestroy,
        /// so it is null before the scene wakes and after it is torn down.
        /// </summary>
        public static BattleController instance;

        private void Awake()
        {
            instance = this;
        }

        void OnDestroy()
        {
            instance = null;
        }

        [Header("Controllers")]
        public FactionsController Factions;
        public NetworkController Network;
        public CharactersController Characters;
        public SpellsController Spells;
        public BattleResourcesController Resources;
        public DeckController Deck;
        public AreasController Areas;
        public PhasesController Phases;
        public VisualEffectsController VisualEffects;
        public ExplosionsController Explosions;
        public BotController Bot;
        public ReplayController Replay;

        [Inject]
        private IAnalyticsProvider _analytics;

        [Inject]
        private ZombiesWarUserController _userController;

        [HideInInspector]
        public PlayMakerFSM PlayMakerFsm;

        [Header("UI")]
        [SerializeField]
        private BattleMenu _battleMenu;

        [SerializeField]
        private GameObject _overlayUi;

        [HideInInspector]
        public bool IsPlayerDead;

        [HideInInspector]
        public bool IsEnemyDead;

        /// <summary>
        /// Set by the CreateFaction callbacks in CreateFactions. IsReady checks that both
        /// PlayerFaction and EnemyFaction are non-null.
        /// </summary>
        public IFaction PlayerFaction { get; private set; }

        public IFaction EnemyFaction { get; private set; }

        public SceneSettings SceneSettings { get; private set; }

        public BattleMenu BattleMenu
        {
            get { return _battleMenu; }
        }

        public bool IsReady
        {
            get { return PlayerFaction != null && EnemyFaction != null; }
        }

        /// <summary>
        /// Backed by the injected BattleData rather than by this component. StartGame resets it to
        /// zero and Update adds the frame delta only while the battle is playing and not paused.
        /// </summary>
        public float ElapsedTime
        {
            get
            {
                return this._battleData.BattleElapsedTime;
            }
            private set
            {
                this._battleData.BattleElapsedTime = value;
            }
        }

        /// <summary>
        /// Delegates to PhasesController; this class never computes it.
        /// </summary>
        public float RemainingTime
        {
            get
            {
                return this.Phases.RemainingTime;
            }
        }

        public bool IsPlaying { get; private set; }

        public bool IsPaused { get; private set; }
        private BattleData _battleData;
        private GameSettings _gameSettings;
        private Kernel _kernel;
        private PlayerSettings _playerSettings;
        private PlayerSettings _enemySettings;
        private GameObject _mainCamera;
        private CallFactory _callFactory;
        /// <summary>
        /// Starts at 1 and is not read or written anywhere else in this class.
        /// </summary>
        private int _entitiesCount = 1;
        private ZombieWarGameSettings _zombieWarGameSettings;
        private ZombiesWarUserModel _player;

        [Inject]
        public void InjectDependencies([Inject(Id = "localplayer")] ZombiesWarUserModel player, GameSettings gameSettings, Kernel kernel, BattleData battleData, CallFactory callFactory)
        {
            this._player = player;
            this._gameSettings = gameSettings;
            this._zombieWarGameSettings = (ZombieWarGameSettings)gameSettings;
            this._kernel = kernel;
            this._battleData = battleData;
            this._callFactory = callFactory;
        }

        /// <summary>
        /// Serves both the project's IInitializable and Zenject.IInitializable through this one
        /// public method. The IsInitialized guard turns the second call into a no-op, and Dispose
        /// clears the flag so the method can run again. The sub-controllers are initialized in a
        /// fixed order before ReplayController is built. ReplayController takes MessageBus, so the
        /// IMessageBus injection must already have happened.
        /// </summary>
        public void Initialize()
        {
            if (this.IsInitialized)
            {
                return;
            }
            SceneSettings = FindObjectOfType<SceneSettings>();
            IsPlaying = false;
            Characters.Initialize();
            Factions.Initialize();
            Resources.Initialize();
            Spells.Initialize();
            Deck.Initialize();
            Phases.Initialize();
            Explosions.Initialize();
            this.Replay = new ReplayController(this, MessageBus);

            // MySide and EnemySide are faction side ids. SelectSettings maps side A to PlayerA and
            // side B to PlayerB, so the local player can be either scene slot.
            int playerId = this._battleData.MySide;
            int enemyId = this._battleData.EnemySide;

            this._playerSettings = SelectSettings(SceneSettings, playerId);
            this._enemySettings = SelectSettings(SceneSettings, enemyId);

            MultiplayerMachine.instance.ResumeProcessingNetwork();
            _battleMenu.Initialize();

            // In bot matches the bot is reset with DeckController's current deck. That deck
            // therefore has to be set up by the time Initialize runs.
            if (this._battleData.IsBot)
            {
                Bot.Initialize();
                Bot.ResetBotData(Deck.Deck);
            }
            IsInitialized = true;
        }

        public void CreateFactions()
        {
            Debug.Log("Creating factions. My side is " + this._battleData.MySide + ". Enemy side is : " + this._battleData.EnemySide);
            int playerId = this._battleData.MySide;
            int enemyId = this._battleData.EnemySide;

            // The lines after these two calls read PlayerFaction and EnemyFaction right away. They
            // therefore need both callbacks to have run before CreateFaction returns.
            Factions.CreateFaction(
                this._playerSettings, 
                playerId, 
                this._battleData.PlayerVehicleType,
                false, 
                faction =>
            {
                PlayerFaction = faction;
            });
            Factions.CreateFaction(
                this._enemySettings, 
                enemyId,
                this._battleData.EnemyVehicleType,
                this._battleData.IsEnemyRemotePlayer,
                faction =>
            {
                EnemyFaction = faction;
            });
            Factions.Make(PlayerFaction, EnemyFaction, EFactionRelationship.Enemy);

            // This is the unit vector from the player's vehicle body to the enemy's. For example,
            // with the player at (0,0,0) and the enemy at (0,0,10) it is (0,0,1), and the enemy
            // side uses the negation (0,0,-1) so that both sides' turrets face each other.
            Vector3 direction = (EnemyFaction.MainVehicle.View.Body.position - PlayerFaction.MainVehicle.View.Body.position).normalized;
            this.SpawnVehicleTurret(PlayerFaction, direction, this._battleData.PlayerVehicleTurretType);
            this.SpawnTurrets(PlayerFaction, this._playerSettings, this._battleData.PlayerTurretsType, direction);
            this.SpawnInitialCharacters(PlayerFaction, this._playerSettings);

            //local => player A
            //enemy => player B
            if (this.EnemyFaction.IsRemote == false)
            {
                // Only a non-remote enemy gets its turrets and starting characters spawned here.
                // For a remote enemy these spawns are not made on this client.
                this.SpawnVehicleTurret(EnemyFaction, direction * -1f, this._battleData.EnemyVehicleTurretType);
                // The turret owner here is looked up by side B rather than taken from
                // EnemyFaction, following the side assignment noted above.
                this.SpawnTurrets(Factions.FindFaction((int)EFactionSide.B), this._enemySettings, this._battleData.EnemyTurretsType, direction * -1f);
                this.SpawnInitialCharacters(EnemyFaction, this._enemySettings);
            }

            // The settings Ids are overwritten with the actual side ids after both factions exist.
            Factions.PlayerFactionSettings.Id = playerId;
            Factions.EnemyFactionSettings.Id = enemyId;

            // This runs last because AreasController needs both factions' spawn areas, which exist
            // only after the CreateFaction callbacks.
            Areas.Initialize(PlayerFaction.SpawnArea, EnemyFaction.SpawnArea, SceneSettings.ScenePlane);
        }

        /// <summary>
        /// Mounts the given turret type on every TurretMount under the faction's main vehicle,
        /// facing direction. Each mount is stat-backed by the shared "MAIN_PLAYER" dynamic model. A
        /// null mount, or a missing definition or instance, returns from the method, and any mounts
        /// after it in the array stay empty.
        /// </summary>
        private void SpawnVehicleTurret(IFaction faction, Vector3 direction, string turretType)
        {
            CharacterGameplayController vehicle = faction.MainVehicle;
            var mounts = vehicle.GetComponentsInChildren<TurretMount>();

            foreach (var mount in mounts)
            {
                if(mount == null)
                {
                    return;
                }
                ZombiesWarCharacterStaticModel characterStaticModel = this.Characters.FindDefinition(turretType);
                ZombiesWarCharacterDynamicModel playerDynamicModel = this.Characters.FindInstance("MAIN_PLAYER");
                if(characterStaticModel == null)
                {
                    return;
                }
                if(playerDynamicModel == null)
                {
                    return;
                }

                mount.Faction = faction;

                mount.Mount(characterStaticModel, playerDynamicModel, direction);
            }
        }

        /// <summary>
        /// Fills the scene-configured TurretMounts of a side, and does nothing when the list is
        /// null. A null entry is skipped, but a missing turret definition or "MAIN_PLAYER" instance
        /// ends the whole loop. InjectDependencies is called before Mount so that each mount has
        /// this controller available while mounting.
        /// </summary>
        private void SpawnTurrets(IFaction faction, PlayerSettings playerSettings, string turretType, Vector3 direction)
        {
            if (playerSettings.TurretMounts == null)
            {
                return;
            }

            foreach (var mount in playerSettings.TurretMounts)
            {
                if (mount == null)
                {
                    continue;
                }
                ZombiesWarCharacterStaticModel characterStaticModel = this.Characters.FindDefinition(turretType);
                ZombiesWarCharacterDynamicModel playerDynamicModel = this.Characters.FindInstance("MAIN_PLAYER");
                if (characterStaticModel == null)
                {
                    return;
                }
                if (playerDynamicModel == null)
                {
                    return;
                }

                mount.InjectDependencies(this);
                mount.Faction = faction;

                mount.Mount(characterStaticModel, playerDynamicModel, direction);
            }
        }

        /// <summary>
        /// Each fixed spawn point gets this controller injected and then spawns for the given
        /// faction. A null FixedSpawnPoints list means the side starts with no preset units.
        /// </summary>
        private void SpawnInitialCharacters(IFaction faction, PlayerSettings playerSettings)
        {
            if (playerSettings.FixedSpawnPoints == null)
            {
                return;
            }

            foreach (var spawnPoint in playerSettings.FixedSpawnPoints)
            {
                spawnPoint.InjectDependencies(this);
                spawnPoint.Spawn(faction);
            }
        }

        public bool IsInitialized { get; private set; }
        public void Dispose()
        {
            this.IsInitialized = false;
        }

        /// <summary>
        /// A forced deck from BattleData, shuffled with its forced initial shuffle value, is used
        /// instead of the local player's current squad. Either way the returned tween Sequence
        /// comes from DeckController.CreateInitialHand, which the caller can play or await.
        /// </summary>
        public Sequence CreateInitialHand()
        {
            DeckModel deck;

            if (_battleData.IsDeckForced)
            {
                deck = new DeckModel(_battleData.ForcedDeck);
                this.Deck.Shuffle(deck, _battleData.ForcedDeckInitialShuffle);
            }
            else
            {
                deck = new DeckModel(this._player.CurrentSquad);
                this.Deck.Shuffle(deck);
            }
            
            return this.Deck.CreateInitialHand();
        }

        /// <summary>
        /// This dereferences PlayerFaction and EnemyFaction, so CreateFactions must have run first.
        /// The card-played subscription made here is removed in FinishGame. IsPlaying is set last,
        /// so Update starts ticking only after lighting, areas, production and the menu are in
        /// place.
        /// </summary>
        public void StartGame()
        {
            Subscribe();
            SetupLighting();
            SetupSpawnAreas();
            SetupGlobalArea();
            Resources.StartProduction();

            ElapsedTime = 0;
            BattleMenu.SetFactions(PlayerFaction, EnemyFaction);
            Resume();

            IsPlaying = true;
        }

        /// <summary>
        /// Pausing stops the sub-controller ticks in Update, but the spawn areas and scene plane
        /// still tick while IsPlaying is true.
        /// </summary>
        public void Pause()
        {
            IsPaused = true;
            foreach (var character in Characters)
            {
                character.Pause();
            }
        }

        public void Resume()
        {
            IsPaused = false;
            foreach (var character in Characters)
            {
                character.Resume();
            }
        }

        public void ShowHealthBars()
        {
            _overlayUi.SetActive(true);
        }

        public void HideHealthBars()
        {
            _overlayUi.SetActive(false);
        }

        /// <summary>
        /// The unsubscribe and the bot stop run on every call. The teardown after the IsPlaying
        /// check runs once, because IsPlaying is cleared at the end and a repeat call returns
        /// early.
        /// </summary>
        public void FinishGame()
        {
            this.UnSubscribe();

            if (this._battleData.IsBot)
            {
                this.Bot.StopBot();
            }

            if (IsPlaying == false)
            {
                return;
            }

            Characters.Dispose();

            MultiplayerMachine.instance.FinishBattle();

            Resources.StopProduction();
            // SendEndCall runs after production has stopped and characters are disposed. It marks
            // BattleData as finished before any network reply arrives.
            this.SendEndCall();

            IsPlaying = false;
        }

        /// <summary>
        /// This is the exit path when no server result is available: it fades the battle menu and
        /// triggers the end menu's exit button handler directly, without showing the end menu.
        /// </summary>
        public void FinishWithoutResult()
        {
            _battleMenu.GetComponent<CanvasGroup>().DOFade(0, 0.15f);
            var endBattleMenu = ZombiesWarMenuProvider.Instance.GetMenuNow<EndBattleMenu>("EndBattleMenu");

            endBattleMenu.OnExitButtonClick();

            RenderSettings.fog = false;
        }

        /// <summary>
        /// Online matches send CallBattleEnd with the rival's id taken from MultiplayerMachine,
        /// while offline matches send CallBattleEndSolo. Both encode the result as the string
        /// "draw", "true" or "false", and any result other than Draw or Win, including Lose, maps
        /// to "false".
        /// </summary>
        private void SendEndCall()
        {
            this._battleData.BattleFinished = true;

            string serializedHistory = Replay.SerializeHistory();

            if (_battleData.IsOnline)
            {
                var call = this._callFactory.Create<CallBattleEnd>();

                if (call != null)
                {
                    call.enemyId = MultiplayerMachine.instance.GetRivalData<MultiplayerPlayerData>().Id;

                    switch (_battleData.Result)
                    {
                        case BattleData.ResultType.Draw: 
                            call.victory = "draw";
                            break;
                        case BattleData.ResultType.Win: 
                            call.victory = "true";
                            break;
                        default: 
                            call.victory = "false";
                            break;
                    }

                    // The end menu opens from the success callback. On error the battle leaves
                    // through the end menu's exit, as it does without a result.
                    call.Call(
                        rq =>
                        {
                            Debug.Log("Battle Ended correctly");
                            ShowEndBattleMenu(call);
                        },
                        rq => { Debug.Log("Error on battle end"); FinishWithoutResult(); });

                }
                else
                {
                    ShowEndBattleMenu(call);
                }
            }
            else
            {
                CallBattleEndSolo call = this._callFactory.Create<CallBattleEndSolo>();

                switch (_battleData.Result)
                {
                    case BattleData.ResultType.Draw:
                        call.victory = "draw";
                        break;
                    case BattleData.ResultType.Win:
                        call.victory = "true";
                        break;
                    default:
                        call.victory = "false";
                        break;
                }

                call.Call(
                    rq =>
                    {
                        Debug.Log("Battle Ended correctly");
                        ShowEndBattleMenu(call);
                    },
                rq => { Debug.Log("Error on battle end"); FinishWithoutResult(); });
            }
        }

        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        private void SaveHistoryToFile(string serializedHistory)
        {
            string path = Application.persistentDataPath + "/Battle/";
            string filename = path + "/log.json";

            Debug.Log("Saving battle log to " + filename);
            
            System.IO.Directory.CreateDirectory(path);
            System.IO.File.WriteAllText(filename, serializedHistory);
        }
        /// <summary>
        /// Fades the battle menu out over 0.15 seconds and hands the end call to EndBattleMenu so
        /// it can show the outcome. It then transitions menus and turns the scene fog off.
        /// </summary>
        private void ShowEndBattleMenu(CallBattleEnd call)
        {
            _battleMenu.GetComponent<CanvasGroup>().DOFade(0, 0.15f);
            var endBattleMenu = ZombiesWarMenuProvider.Instance.GetMenuNow<EndBattleMenu>("EndBattleMenu");
            endBattleMenu.SetCallBattleEnd(call);
            ZombiesWarMenuProvider.Instance.TransitionTo(ZombiesWarMenuProvider.MenuType.EndBattleMenu, false, true);

            RenderSettings.fog = false;
        }

        /// <summary>
        /// Any side id other than A or B returns the default PlayerSettings value. Callers such as
        /// CreateFactions then dereference that value.
        /// </summary>
        private static PlayerSettings SelectSettings(SceneSettings sceneSettings, int factionId)
        {
            switch (factionId)
            {
                case (int)EFactionSide.A: 
                    return sceneSettings.PlayerA;
                case (int)EFactionSide.B:
                    return sceneSettings.PlayerB;
            }

            return default(PlayerSettings);
        }

        #region Character handling

        /// <summary>
        /// The post-spawn work runs in the callback that Characters.Spawn invokes with the new
        /// controller. Water, the hand and bot turns change only for units of the local
        /// PlayerFaction. For any other faction hasToConsumeResources is forced to false before
        /// CharacterDeployedEvent is sent, so listeners never charge the enemy's resources.
        /// </summary>
        internal void SpawnCharacter(int characterId, int factionId, string templateId, int level, Vector3 position, Vector3 direction, Vector3 to, bool drawCard = true, bool consumeResources = true)
        {
            var faction = Factions.FindFaction(factionId);
            var enemyFaction = Factions.FindEnemyFactionOf(factionId);
            var cardTemplate = Characters.FindDefinition(templateId);

            bool hasToConsumeResources = consumeResources;

            // Network.Time is passed as the spawn timestamp, which lets the spawn line up with the
            // networked clock rather than the local frame time.
            Characters.Spawn(characterId, Network.Time, templateId, level, position, direction, to, faction, characterController =>
            {
                CharacterGameplayView characterView = characterController.View;

                if (faction == PlayerFaction)
                {
                    var characterStaticModel = Characters.FindDefinition(templateId);

                    if (consumeResources)
                    {
                        // The water cost is spent first and then the unit's WaterReward is added
                        // back, both from the same static definition.
                        Resources.SpendWater(characterStaticModel.WaterCost);
                        Resources.AddWater(characterStaticModel.WaterReward);
                    }

                    if (drawCard)
                    {
                        // drawCard is false for spawns that did not come from the hand, so those
                        // spawns leave the hand untouched.
                        Deck.RemoveCardFromHand(cardTemplate);
                        Deck.DrawNextCard();
                    }

                    // In bot matches each local player deployment gives the bot a turn.
                    if (_battleData.IsBot)
                    {
                        this.Bot.Turn();
                    }
                }
                else
                {
                    hasToConsumeResources = false;
                    var healthBar = Characters.FindHealthBar(characterView);

                    if (healthBar != null)
                    {
                        // Enemy units' health bars raycast through the local player's camera,
                        // because that camera is the one on screen.
                        healthBar.RaycastCamera = PlayerFaction.Camera;
                    }
                }

                // Units of local factions, including a local bot enemy, run their own AI. Units of
                // a remote faction have thinking stopped, so their movement and attacks come from
                // the redirect and attack commands in this class.
                if(faction.IsRemote == false)
                {
                    characterController.StartThinking();
                }
                else
                {
                    characterController.StopThinking();
                }

                MessageBus.Notify<CharacterDeployedEvent>(new CharacterDeployedEvent(characterController, hasToConsumeResources));
            });
        }

        /// <summary>
        /// The walk direction is the normalized vector from position to target. For example,
        /// position (0,0,0) and target (3,0,4) give (0.6,0,0.8). startTime is passed through so the
        /// walk can be timed against the network clock.
        /// </summary>
        internal void RedirectCharacter(int characterId, Vector3 position, Vector3 target, double startTime)
        {
            var character = Characters.FindCharacterController(characterId);
            if (character != null)
            {
                character.Walk(startTime, position, Vector3.Normalize(target - position), target);
            }
        }

        internal void ApplyDamage(int targetId, float amount, EDamageType type, float finalHealthPoints)
        {
            var target = Characters.FindCharacterController(targetId);

            if (target == null)
            {
                return;
            }

            target.ApplyDamage(null, amount, type);
        }

        /// <summary>
        /// The source id is looked up first as a character and then as a spell. If it matches
        /// neither, the damage is applied with a null source, as in the overload above.
        /// </summary>
        internal void ApplyDamage(int targetId, int sourceId, float amount, EDamageType type, float finalHealthPoints)
        {
            var target = Characters.FindCharacterController(targetId);

            if (target == null)
            {
                return;
            }

            IEntity source = null;
            var character = Characters.FindCharacterController(sourceId);

            if (character != null)
            {
                source = character.View;
            }
            else
            {
                var spell = Spells.FindController(sourceId);
                if (spell != null)
                {
                    source = spell.View;
                }
            }
            target.ApplyDamage(source, amount, type);
        }

        internal void ApplyHeal(int targetId, float amount, float finalHealthPoints)
        {
            var target = Characters.FindCharacterController(targetId);
            if (target == null)
            {
                return;
            }

            target.ApplyHeal(null, amount);
        }

        /// <summary>
        /// Resolves the source the same way as the damage overload, first as a character view, then
        /// as a spell view, otherwise null.
        /// </summary>
        internal void ApplyHeal(int targetId, int sourceId, float amount, float finalHealthPoints)
        {
            var target = Characters.FindCharacterController(targetId);

            if (target == null)
            {
                return;
            }

            IEntity source = null;
            var character = Characters.FindCharacterController(sourceId);

            if (character != null)
            {
                source = character.View;
            }
            else
            {
                var spell = Spells.FindController(sourceId);
                if (spell != null)
                {
                    source = spell.View;
                }
            }

            target.ApplyHeal(source, amount);
        }

        /// <summary>
        /// Both ids must resolve to characters. The damage comes from the attacker's own model, not
        /// from the caller.
        /// </summary>
        internal void AttackCharacter(int sourceId, int targetId)
        {
            var source = Characters.FindCharacterController(sourceId);
            var target = Characters.FindCharacterController(targetId);

            if (source == null)
            {
                return;
            }
            if (target == null)
            {
                return;
            }

            source.Attack(target, source.Model.Damage);
        }

        /// <summary>
        /// Die and the Phases notification always run. Removal from CharactersController can be
        /// skipped with remove set to false, for example to keep the controller around afterwards.
        /// OnEntityDies runs last so that listeners get the death events after the state has been
        /// updated.
        /// </summary>
        internal void KillCharacter(int characterId, int attackedId, bool remove = true)
        {
            var character = Characters.FindCharacterController(characterId);

            if(character == null)
            {
                return;
            }

            character.Die();
            Phases.OnCharacterDeath(character);

            if (remove)
            {
                Characters.KillCharacter(characterId);
            }

            OnEntityDies(character);
        }

        /// <summary>
        /// A generic EntityDiesEvent goes out for every entity that has a definition, and then one
        /// typed event depending on the card type. Types other than Vehicle, Character and Turret
        /// get only the generic event.
        /// </summary>
        private void OnEntityDies(CharacterGameplayController entity)
        {
            if (entity == null)
            {
                return;
            }

            var definition = Characters.FindDefinition(entity.Model.TemplateId);

            if (definition == null)
            {
                return;
            }

            MessageBus.Notify<EntityDiesEvent>(new EntityDiesEvent(entity.Model));

            switch (definition.Type)
            {
                case ECardType.Vehicle: 
                    OnVehicleDies(entity); 
                    break;
                case ECardType.Character: 
                    OnCharacterDies(entity); 
                    break;
                case ECardType.Turret: 
                    OnTurretDies(entity); 
                    break;
            }
        }

        /// <summary>
        /// The PlayMaker event fires when no living non-friendly unit of type Character remains.
        /// Turrets and vehicles are not counted. If there are no enemy characters at all, the flag
        /// stays true and the event fires even for the death of a friendly character.
        /// </summary>
        private void OnCharacterDies(CharacterGameplayController character)
        {
            MessageBus.Notify<CharacterDiesEvent>(new CharacterDiesEvent(character.Model));

            bool allEnemiesDead = true;

            foreach (var entity in Characters)
            {
                if (entity == null)
                {
                    continue;
                }
                if (Factions.AreFriends(PlayerFaction, entity.Model.Faction))
                {
                    continue;
                }
                if (entity.Model.Template.Type != ECardType.Character)
                {
                    continue;
                }

                if (entity.Model.IsDead == false)
                {
                    allEnemiesDead = false;
                }
            }

            if (allEnemiesDead)
            {
                this.PlayMakerFsm.SendEvent("ZOMBIEWAR / LAST_ENEMY_CHARACTER_DIED");
            }
        }

        private void OnTurretDies(CharacterGameplayController turret)
        {
            this._battleMenu.OnTurretDies(turret);
            MessageBus.Notify<TurretDiesEvent>(new TurretDiesEvent(turret.Model));
        }

        /// <summary>
        /// A vehicle death sets the dead flag for its side and restarts the one-second
        /// WaitMatchDraw delay. If the other vehicle dies within that second, both flags are set
        /// and DecideBattleResult returns a draw. The string-based StopCoroutine works here because
        /// the coroutine was started by name.
        /// </summary>
        private void OnVehicleDies(CharacterGameplayController vehicle)
        {
            MessageBus.Notify<VehicleDiesEvent>(new VehicleDiesEvent(vehicle.Model));

            if (vehicle.Model.Faction.Id == PlayerFaction.Id)
            {
                IsPlayerDead = true;
            }
            else
            {
                IsEnemyDead = true;
            }

            base.StopCoroutine("WaitMatchDraw");
            base.StartCoroutine("WaitMatchDraw");
        }

        /// <summary>
        /// The character is resurrected only if both the target and the source id resolve. The
        /// source itself is not otherwise used.
        /// </summary>
        internal void ResurrectCharacter(int characterId, int sourceId)
        {
            var character = Characters.FindCharacterController(characterId);
            var source = Characters.FindCharacterController(sourceId);

            if (character == null)
            {
                return;
            }
            if (source == null)
            {
                return;
            }

            character.Resurrect();
        }

        /// <summary>
        /// Handlers subscribed through MessageBus get the base event type, so anything that is not
        /// a CardPlayedEvent is ignored before the FSM is notified.
        /// </summary>
        private void OnCardPlayed(IMessageBusEvent eventData)
        {
            var cardPlayed = eventData as CardWidget.CardPlayedEvent;

            if (cardPlayed == null)
            {
                return;
            }

            this.PlayMakerFsm.SendEvent("ZOMBIEWAR / CARD_PLAYED");
        }

        private IEnumerator WaitMatchDraw()
        {
            yield return new WaitForSeconds(1f);
            this.DecideBattleResult();
        }

        /// <summary>
        /// Cancels a pending vehicle-death wait so the result is decided only once, here and now.
        /// </summary>
        public void FinishByTimeout()
        {
            base.StopCoroutine("WaitMatchDraw");
            this.DecideBattleResult();
        }

        /// <summary>
        /// Sets the result directly and skips the checks and the analytics event that
        /// DecideBattleResult performs.
        /// </summary>
        public void ForceResult(bool win)
        {
            this._battleData.InFinishFlow = true;
            if (win)
            {
                this._battleData.Result = BattleData.ResultType.Win;
            }
            else
            {
                this._battleData.Result = BattleData.ResultType.Lose;
            }

            this.FinishBattleFlow();
        }

        /// <summary>
        /// The PlayMaker FSM normally drives the end sequence. Without an FSM, FinishGame is called
        /// directly so the battle still ends.
        /// </summary>
        private void FinishBattleFlow()
        {
            if (this.PlayMakerFsm != null)
            {
                this.PlayMakerFsm.SendEvent("ZOMBIEWAR / FINISH_BATTLE");
            }
            else
            {
                Debug.LogError("No PlayMaker FSM set in Battle Controller. Finishing the game manually.");
                this.FinishGame();
            }
        }

        /// <summary>
        /// Builds the analytics event name from the arena variant and the enum name of the result,
        /// for example "PVP:RESULT:&lt;variant&gt;:Win", and uses RESULT_BOT for bot matches.
        /// </summary>
        protected void SendAnalyticResultEvent(BattleData.ResultType result)
        {
            if(this._battleData.IsBot == false)
            {
                this._analytics.SendEvent(
                    new DesignEvent(string.Format("PVP:RESULT:{0}:{1}", _userController.GetCurrentArenaVariant().ToString(), result.ToString())));
            }
            else
            {
                this._analytics.SendEvent(
                    new DesignEvent(string.Format("PVP:RESULT_BOT:{0}:{1}", _userController.GetCurrentArenaVariant().ToString(), result.ToString())));

            }
        }

        /// <summary>
        /// Returns early once the battle has stopped playing, so a late coroutine or timeout cannot
        /// decide twice. A forced result wins first, then the vehicle death flags, and only when
        /// both vehicles are alive are the remaining turrets compared. For example, with 2 allied
        /// turrets and 1 enemy turret the result is Win, and with equal counts it is Draw.
        /// </summary>
        private void DecideBattleResult()
        {
            if (!IsPlaying)
            {
                return;
            }

            this._battleData.InFinishFlow = true;

            if (this._battleData.IsResultForced)
            {
                this._battleData.Result = this._battleData.ForcedResult;
            }
            else if (IsPlayerDead && IsEnemyDead)
            {
                this._battleData.Result = BattleData.ResultType.Draw;
            }
            else if (IsPlayerDead)
            {
                this._battleData.Result = BattleData.ResultType.Lose;
            }
            else if (IsEnemyDead)
            {
                this._battleData.Result = BattleData.ResultType.Win;
            }
            else if (IsPlayerDead == false && IsEnemyDead == false)
            {
                int alliesActiveTurrets = Factions.CalculateRemainingTurrets(PlayerFaction);
                int enemyActiveTurrets = Factions.CalculateRemainingTurrets(EnemyFaction);

                if (alliesActiveTurrets == enemyActiveTurrets)
                {
                    this._battleData.Result = BattleData.ResultType.Draw;
                }
                else if (alliesActiveTurrets > enemyActiveTurrets)
                {
                    this._battleData.Result = BattleData.ResultType.Win;
                }
                else if (alliesActiveTurrets < enemyActiveTurrets)
                {
                    this._battleData.Result = BattleData.ResultType.Lose;
                }
            }

            this.SendAnalyticResultEvent(this._battleData.Result);
            this.FinishBattleFlow();
        }

        internal void CharacterStop(int characterId)
        {
            CharacterGameplayController character = Characters.FindCharacterController(characterId);
            if (character == null)
            {
                return;
            }

            character.Stop();
        }

        internal void LookAt(int characterId, Vector3 target)
        {
            CharacterGameplayController character = Characters.FindCharacterController(characterId);

            if (character == null)
            {
                return;
            }

            character.LookAt(target);
        }

        #endregion

        #region Spells handling

        /// <summary>
        /// A null faction is logged and aborts the cast before anything is spawned. The water cost
        /// is read from the character definitions under the spell's type id, while the card removed
        /// from the hand is the spell definition. As with characters, only PlayerFaction casts
        /// charge resources, and enemy casts are announced with hasToConsumeResources false.
        /// </summary>
        internal void CastSpell(int guid, string spellType, int level, Vector3 initialPosition, Vector3 targetPosition, int factionId, bool drawCard = true, bool consumeResources = true)
        {
            var faction = Factions.FindFaction(factionId);
            var spellModel = Spells.FindDefinition(spellType);
            bool hasToConsumeResources = consumeResources;

            if (faction == null)
            {
                Debug.LogError("Spell " + spellType + " could not be casted because there is no faction with id " + factionId);
                return;
            }

            var spell = Spells.Cast(guid, Network.Time, spellType, level, initialPosition, targetPosition, faction);

            if (faction == PlayerFaction)
            {
                var characterStaticModel = Characters.FindDefinition(spellType);

                if (consumeResources)
                {
                    Resources.SpendWater(characterStaticModel.WaterCost);
                    Resources.AddWater(characterStaticModel.WaterReward);
                }

                if (drawCard)
                {
                    Deck.RemoveCardFromHand(spellModel);
                    Deck.DrawNextCard();
                }
            }
            else
            {
                hasToConsumeResources = false;
            }

            MessageBus.Notify<SpellCastedEvent>(new SpellCastedEvent(spell, hasToConsumeResources));
        }

        #endregion

        #region Environment Setup

        /// <summary>
        /// Only the local player's spawn area accepts input and raycasts through the player's
        /// camera. The enemy's area is disabled.
        /// </summary>
        private void SetupSpawnAreas()
        {
            PlayerFaction.SpawnArea.RaycastCamera = PlayerFaction.Camera;
            PlayerFaction.SpawnArea.Enable();
            EnemyFaction.SpawnArea.Disable();
        }

        private void SetupLighting()
        {
            // The light container is rotated with the local player's LightRotation Euler angles,
            // so the lighting follows whichever side the local player is on.
            SceneSettings.LightContainer.rotation = Quaternion.Euler(_playerSettings.LightRotation);
        }

        private void SetupGlobalArea()
        {
            SceneSettings.ScenePlane.RaycastCamera = PlayerFaction.Camera;
        }

        /// <summary>
        /// The main camera's GameObject is stored before it is deactivated, because Camera.main
        /// finds only enabled cameras and would not find it later. SwapToGeneralCamera uses this
        /// stored object to re-enable it.
        /// </summary>
        public void SwapToPlayerCamera()
        {
            _mainCamera = Camera.main.gameObject;

            Camera.main.gameObject.SetActive(false);
            _playerSettings.Camera.gameObject.SetActive(true);
            _enemySettings.Camera.gameObject.SetActive(false);
        }

        /// <summary>
        /// Falls back to Camera.main when nothing was stored, and in both cases turns off both side
        /// cameras.
        /// </summary>
        public void SwapToGeneralCamera()
        {
            if (_mainCamera != null)
            {
                _mainCamera.SetActive(true);
            }
            else if (Camera.main != null)
            {
                Camera.main.gameObject.SetActive(true);
            }

            _playerSettings.Camera.gameObject.SetActive(false);
            _enemySettings.Camera.gameObject.SetActive(false);
        }

        #endregion

        #region Tick

        /// <summary>
        /// Network time is read once per frame so that every sub-controller ticks against the same
        /// timestamp. Gameplay ticks stop while paused, but the spawn areas and scene plane keep
        /// ticking whenever the battle is playing. The bot ticks only in bot matches.
        /// </summary>
        private void Update()
        {
            double networkTime = Network.Time;
            float deltaTime = Time.deltaTime;

            if (IsPlaying && !IsPaused)
            {
                ElapsedTime += deltaTime;
                    Deck.Tick(networkTime, deltaTime);
                    Characters.Tick(networkTime, deltaTime);
                    Resources.Tick(networkTime, deltaTime);
                    Spells.Tick(networkTime, deltaTime);
                    Phases.Tick(networkTime, deltaTime);
                    Explosions.Tick(networkTime, deltaTime);

                    if (this._battleData.IsBot)
                    {
                        Bot.Tick(networkTime, deltaTime);
                    }
            }

            if (IsPlaying)
            {
                PlayerFaction.SpawnArea.Tick(networkTime, deltaTime);
                EnemyFaction.SpawnArea.Tick(networkTime, deltaTime);
                SceneSettings.ScenePlane.Tick(networkTime, deltaTime);
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Assigned by the second Zenject inject method. Initialize, Subscribe and every event
        /// notification rely on it.
        /// </summary>
        public IMessageBus MessageBus { get; private set; }

        [Inject]
        public void InjectDependencies(IMessageBus messageBus)
        {
            MessageBus = messageBus;
        }

        /// <summary>
        /// Base event for any death. The typed subclasses below let listeners subscribe to one kind
        /// of entity, and EntityDiesEvent is also sent on its own for every death.
        /// </summary>
        public class EntityDiesEvent : IMessageBusEvent
        {
            public CharacterGameplayModel Entity { get; private set; }

            public EntityDiesEvent(CharacterGameplayModel entity)
            {
                Entity = entity;
            }
        }

        public class CharacterDiesEvent : EntityDiesEvent
        {
            public CharacterDiesEvent(CharacterGameplayModel character) : base(character) { }
        }

        public class TurretDiesEvent : EntityDiesEvent
        {
            public TurretDiesEvent(CharacterGameplayModel turret) : base(turret) { }
        }

        public class VehicleDiesEvent : EntityDiesEvent
        {
            public VehicleDiesEvent(CharacterGameplayModel vehicle) : base(vehicle) { }
        }

        /// <summary>
        /// This flag is not set by Subscribe or UnSubscribe.
        /// </summary>
        public bool IsSubscribed { get; private set; }
        /// <summary>
        /// Called from StartGame and undone in FinishGame. The same OnCardPlayed method group must
        /// be passed to UnSubscribe for the handler to be removed.
        /// </summary>
        public void Subscribe()
        {
            MessageBus.Subscribe<CardWidget.CardPlayedEvent>(OnCardPlayed);
        }

        public void UnSubscribe()
        {
            MessageBus.UnSubscribe<CardWidget.CardPlayedEvent>(OnCardPlayed);
        }
        #endregion
    }
}
