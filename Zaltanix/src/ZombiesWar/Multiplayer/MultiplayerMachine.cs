/*
 * Drives Photon matchmaking and the pre-battle handshake, while a PlayMaker state machine runs the
 * flow between steps, signalled through BroadcastEvent strings. StartMatchmaking stores the local
 * player's data and, once SetMachineStarted has been called, broadcasts the start event. Player
 * data is exchanged through the PlayerData RPC into a dictionary keyed by actor number, and
 * readiness through the Ready RPC; each broadcasts an FSM event when the required count is
 * reached. Public methods such as JoinRandomRoom, CreateRoom and StartBot delegate to the
 * matchmaking controller and bot generator built in Init, and progress is reported to
 * eventReceiver.
 */
using Zaltanix.Core.Analytics;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Ui.Menus;
using Zaltanix.ZombieWar.Gameplay;
using Zaltanix.ZombieWar.Game.Model;
using Zaltanix.ZombieWar.Settings;
using Newtonsoft.Json;
using System;
using UnityEngine;
using Zenject;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.User;
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;
using System.Collections.Generic;
using Zaltanix.ZombiesWar.Utils;
using zaltanix.coreserver.calls;
using zaltanix.corebase.user;
using zaltanix.corebase;

namespace Zaltanix.ZombiesWar.Multiplayer
{
    public class MultiplayerMachine : Photon.MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so it is null before this component wakes and then points at the most
        /// recently awoken instance.
        /// </summary>
        public static MultiplayerMachine instance;

        /// <summary>
        /// Actor number of whoever sent the most recent PlayerData RPC; GetRivalData reads it.
        /// </summary>
        public int LastPlayerRival { get; private set; }

        private MatchmakingController _matchMakingController;
        private BotGenerator _botGenerator;

        [Inject] private BattleData _battleConfig;
        [Inject] private ZombieWarGameStaticModel _gameData;
        [Inject(Id = "localplayer")] private ZombiesWarGameDynamicModel _gameDynamicData;
        [Inject(Id = "localplayer")] private ZombiesWarUserModel _player;
        [Inject] private ZombiesWarUserController _userController;
        [Inject] private IAnalyticsProvider _analytics;
        [Inject] CallFactory _callFactory;
        [Inject] GameSettings _gameSettings;

        /// <summary>
        /// Receives progress callbacks. PlayerData calls it without a null check, so it must be
        /// assigned before any player data arrives.
        /// </summary>
        [SerializeField] public IMultiplayerEvents eventReceiver;

        private MultiplayerPlayerData localPlayerData;

        /// <summary>
        /// Keyed by actor number. It holds other players and the bot, because SendLocalData sends
        /// only to Others and local data stays in localPlayerData.
        /// </summary>
        private Dictionary<int, MultiplayerPlayerData> playerData = new Dictionary<int, MultiplayerPlayerData>();

        /// <summary>
        /// Maps each actor number to its ready flag. The Ready RPC fills it, and CheckAllUsersReady
        /// compares its count against NumberOfPlayersRequired.
        /// </summary>
        private Dictionary<int, bool> playerReady = new Dictionary<int, bool>();

        /// <summary>
        /// Data counts as complete at one less than this value, since only other players are
        /// stored. Readiness needs exactly this value.
        /// </summary>
        [SerializeField] private int NumberOfPlayersRequired = 2;

        /// <summary>
        /// Each read calls Grow on the matchmaking controller, so reading this property has that
        /// call's effects. It is true once Grow returns false, and it needs Init to have run.
        /// </summary>
        public bool MaxSearchIterationsReached => !_matchMakingController.Grow();

        bool machineStarted;

        private void Awake()
        {
            instance = this;
        }

        public void Init()
        {
            // Fresh dictionaries drop the data and ready flags of any previous match. Init must
            // run before the matchmaking methods, which use the controllers created below.
            playerData = new Dictionary<int, MultiplayerPlayerData>();
            playerReady = new Dictionary<int, bool>();

            // When the battle is not online, offline mode lets Photon calls run locally without a
            // server connection.
            if (_battleConfig.IsOnline)
            {
                PhotonNetwork.offlineMode = false;
            }
            else
            {
                PhotonNetwork.offlineMode = true;
            }

            _matchMakingController = new MatchmakingController(_gameData, _player);
            _botGenerator = new BotGenerator(_userController, _gameData, _gameDynamicData, _battleConfig);
        }

        public void SetMachineStarted()
        {
            machineStarted = true;
        }

        public bool GetMachineStarted()
        {
            return machineStarted;
        }

        public T GetPlayerData<T>(int actorNumber) where T : MultiplayerPlayerData
        {
            // Returns null for an unknown actor number. The cast throws if the stored object is
            // not a T.
            if (playerData.ContainsKey(actorNumber))
            {
                return (T) playerData[actorNumber];
            }

            return null;
        }

        internal void StopProcessingNetwork()
        {
            PhotonNetwork.isMessageQueueRunning = false;
        }

        internal void ResumeProcessingNetwork()
        {
            PhotonNetwork.isMessageQueueRunning = true;
        }

        public T GetRivalData<T>() where T : MultiplayerPlayerData
        {
            return GetPlayerData<T>(LastPlayerRival);
        }

        public T GetLocalData<T>() where T : MultiplayerPlayerData
        {
            // Same cast as in GetPlayerData; the result is null until StartMatchmaking stores the
            // local data.
            return (T) localPlayerData;
        }

        /// <summary>
        /// Virtual so a subclass can supply a derived data type, which PlayerData then fills from
        /// JSON.
        /// </summary>
        public virtual MultiplayerPlayerData RequestNewPlayerData()
        {
            return new MultiplayerPlayerData();
        }

        public enum AnalyticMMType
        {
            QUEUE_TIME,
            ELO_DELTA,
            BOT
        }

        public enum EventType
        {
            INIT,
            CONNECT,
            CONNECTED,
            MATCH_CREATED,
            MATCH_JOINED,
            NEW_INFO,
            ALL_INFO_OK,
            START_VISUALS,
            ALL_READY,
            CANCELLED,
            START_VISUALS_PVE
        }

        public void SendReady()
        {
            if (_battleConfig.IsOnline)
            {
                // PhotonTargets.All also runs the RPC on this client, so the local flag is set the
                // same way as the rival's. Offline, Ready is called directly.
                photonView.RPC("Ready", PhotonTargets.All, PhotonNetwork.player.ID);
            }
            else
            {
                Ready(PhotonNetwork.player.ID);
            }
        }

        [PunRPC]
        public void Ready(int numPlayer)
        {
            if (numPlayer == PhotonNetwork.player.ID)
            {
                playerReady[numPlayer] = true;
            }
            else
            {
                playerReady[numPlayer] = true;
            }

            CheckAllUsersReady();
        }

        private void CheckAllUsersReady()
        {
            // Offline there is only the local player, so readiness is broadcast at once. Online,
            // every required player must have reported and every flag must be true; with the
            // default of 2, a single ready entry does nothing.
            if (!_battleConfig.IsOnline)
            {
                PlayMakerFSM.BroadcastEvent("MULTIPLAYER / ALL PLAYERS READY");
            }
            else
            {
                if (playerReady.Count == NumberOfPlayersRequired)
                {
                    foreach (var entry in playerReady)
                    {
                        if (!entry.Value)
                        {
                            return;
                        }
                    }

                    PlayMakerFSM.BroadcastEvent("MULTIPLAYER / ALL PLAYERS READY");
                }
            }
        }

        [PunRPC]
        public void PlayerData(int actorNr, string json)
        {
            // The sender is remembered as the rival, so with more than one other player this holds
            // whoever sent last.
            LastPlayerRival = actorNr;
            MultiplayerPlayerData newPlayerData = RequestNewPlayerData();
            // PopulateObject fills the instance returned by RequestNewPlayerData, which keeps its
            // runtime type instead of deserializing a plain MultiplayerPlayerData.
            JsonConvert.PopulateObject(json, newPlayerData);
            playerData[actorNr] = newPlayerData;

            eventReceiver.OnNewInfoForPlayer(actorNr);

            // With the default requirement of 2, the first remote entry completes the data set:
            // the ready timeout is stopped and the FSM is told that all data is in. A repeat send
            // from the same actor overwrites its entry and leaves the count unchanged.
            if (playerData.Count == NumberOfPlayersRequired - 1)
            {
                // Stopping a coroutine by name only affects coroutines started by name, which is
                // how StartReadyTimeout starts this one.
                StopCoroutine("WaitReadyTimeout");
                PlayMakerFSM.BroadcastEvent("MULTIPLAYER / ALL DATA READY");
            }
        }

        public void SendLocalData()
        {
            var jsonString = JsonConvert.SerializeObject(localPlayerData);
            // Sent to Others only, so the local client never stores its own data in the
            // dictionary.
            photonView.RPC("PlayerData", PhotonTargets.Others, PhotonNetwork.player.ID, jsonString);
            // Readiness is re-checked here too, which in offline mode broadcasts the all-ready
            // event immediately.
            CheckAllUsersReady();
        }

        public void StartMatchmaking(MultiplayerPlayerData localPlayerData)
        {
            this.localPlayerData = localPlayerData;

            // Stopping first means repeated calls leave only one pending start.
            StopCoroutine("WaitAndStartMachine");
            StartCoroutine("WaitAndStartMachine");
        }

        private System.Collections.IEnumerator WaitAndStartMachine()
        {
            // Waits at least one frame, then until SetMachineStarted has run, then another 0.1 s
            // before broadcasting the start event.
            yield return null;

            while (!machineStarted)
            {
                yield return null;
            }

            yield return new WaitForSeconds(0.1f);
            PlayMakerFSM.BroadcastEvent("MULTIPLAYER / START");
        }

        public void Disconnect()
        {
            PlayMakerFSM.BroadcastEvent("MULTIPLAYER / DISCONNECT");
        }

        public void FinishBattle()
        {
            PlayMakerFSM.BroadcastEvent("FINISH BATTLE");
        }

        public void Cancel()
        {
            PlayMakerFSM.BroadcastEvent("MULTIPLAYER / CANCEL");
        }

        public bool IsInFinishFlow()
        {
            return _battleConfig.InFinishFlow;
        }

        public void Reset()
        {
            // Disconnects only when connected; the reset event is broadcast either way.
            if (PhotonNetwork.connected)
            {
                PhotonNetwork.Disconnect();
            }

            PlayMakerFSM.BroadcastEvent("MULTIPLAYER / RESET");
        }

        public void CancelSearch()
        {
            PlayMakerFSM.BroadcastEvent("MULTIPLAYER / CANCEL SEARCH");
        }

        public void JoinRandomRoom()
        {
            _matchMakingController.SearchRival();
        }

        public void CreateRoom()
        {
            _matchMakingController.CreateMatch();
        }

        public void StartBot()
        {
            _botGenerator.CreateBot();
            // Init runs after CreateBot, so it replaces the bot generator and clears both
            // dictionaries before the bot's data is added.
            Init();

            // Feeds the bot's data through the same PlayerData path as a real rival, as actor 2.
            // LastPlayerRival becomes 2 and the all-data event fires. The bot's id is "BOT-"
            // followed by the selected bot.
            PlayerData(2,
                JsonConvert.SerializeObject(new MultiplayerPlayerData("BOT-" + _battleConfig.SelectedBot,
                    _battleConfig.botName, _battleConfig.botElo, "Without clan", _userController.GetUserCurrentLevel())));
        }

        public void ResetSide()
        {
            _battleConfig.MySide = -1;
        }

        public bool IsBotForced()
        {
            // True when the bot is forced explicitly or the player's streak is at or below the
            // configured threshold. For example, with a threshold of 0, any streak of 0 or less
            // forces a bot.
            return _battleConfig.ForceBot || _player.streak <= ((ZombieWarConfigModel) _gameData.GetConfiguration()).streak_force_bot;
        }

        public void SendMatchmakingAnalytic(Enum name, float value)
        {
            // The event name joins the enum value's name and the arena variant, for example
            // MM:QUEUE_TIME: followed by the variant.
            _analytics.SendEvent(new DesignEvent("MM:" + name + ":" + _userController.GetCurrentArenaVariant(), null, null, value));
        }

        public int GetEloDelta()
        {
            // Absolute difference: local 1200 and rival 1150 give 50. Both local and rival data
            // must be present.
            return Mathf.Abs(GetLocalData<MultiplayerPlayerData>().Elo - GetRivalData<MultiplayerPlayerData>().Elo);
        }

        public void StartReadyTimeout()
        {
            // Unless PlayerData stops it first, the FSM receives a ready-timeout event after 5
            // seconds.
            StartCoroutine("WaitReadyTimeout");
        }

        private System.Collections.IEnumerator WaitReadyTimeout()
        {
            yield return new WaitForSeconds(5);
            PlayMakerFSM.BroadcastEvent("MULTIPLAYER / READY TIMEOUT");
        }

        public void ShowDisconnectedErrorDialog()
        {
            _battleConfig.errorMessage = "UI_PLAYER_DISCONNECTED";
        }

        public void AbortMultiplayer() {
            // Sends the cancel call with no callbacks, so its outcome is not observed, then ends
            // the battle without a result straight away.
            var callBattleCancel = _callFactory.Create<CallBattleCancel>();

            callBattleCancel.Call(null, null);
            BattleController.instance.FinishWithoutResult();
        }

        /// <summary>
        /// Editor runs get a "-dev" suffix, so they produce a different version string from player
        /// builds.
        /// </summary>
        public string GetProtocolVersion() =>  ((ZombieWarGameSettings) _gameSettings).NETWORK_PROTOCOL_VERSION + (Application.isEditor ? "-dev" : string.Empty);
    }
}
