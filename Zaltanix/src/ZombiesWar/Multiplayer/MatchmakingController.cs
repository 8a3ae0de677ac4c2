/*
 * Drives Photon matchmaking by Elo. Rooms are created in an SQL lobby with custom property C0 set
 * to the player's Elo plus streak times net_streak_value. Searches join a random two-player room
 * whose C0 lies strictly inside a window. The window starts at that value plus or minus
 * net_start_elo_range. Each successful Grow call widens it by net_elo_grow, up to
 * net_elo_iterations times.
 */
using ExitGames.Client.Photon;
using Newtonsoft.Json;
using zaltanix.corebase;
using Zaltanix.ZombieWar.Game.Model;
using Zaltanix.ZombiesWar.User;
using Zaltanix.ZombiesWar.Gameplay;

namespace Zaltanix.ZombiesWar.Multiplayer
{
    public class MatchmakingController
    {
        private const int NUM_PLAYERS = 2;
        private const string LOBBY_IDENTIFIER = "zwar";

        private ZombieWarGameStaticModel _gameData;
        private ZombiesWarUserModel _player;

        private int _minElo;
        private int _maxElo;
        private int _eloGrow;
        private int _eloWidthIterations;

        public MatchmakingController(ZombieWarGameStaticModel _gameStaticModel, ZombiesWarUserModel _userModel)
        {
            _gameData = _gameStaticModel;
            _player = _userModel;

            ResetRules();
        }

        protected void ResetRules()
        {
            ZombieWarConfigModel gameConfig = (ZombieWarConfigModel)_gameData.GetConfiguration();

            // Example: Elo 1200, streak 3, streak value 10, range 50 give 1230 and a window of
            // 1180..1280.
            int averageElo = _player.elo.Value + _player.streak*gameConfig.net_streak_value;

            _minElo = averageElo - gameConfig.net_start_elo_range;
            _maxElo = averageElo + gameConfig.net_start_elo_range;
            _eloWidthIterations = gameConfig.net_elo_iterations;
            _eloGrow = gameConfig.net_elo_grow;
        }

        public void CreateMatch()
        {
            PhotonNetwork.CreateRoom(null, BuildRoomOptions(), new TypedLobby(LOBBY_IDENTIFIER, LobbyType.SqlLobby));
        }

        public void SearchRival()
        {
            PhotonNetwork.JoinRandomRoom(null,
                NUM_PLAYERS,
                MatchmakingMode.FillRoom,
                new TypedLobby(LOBBY_IDENTIFIER, LobbyType.SqlLobby),
                GetSQLFilter(),
                null);
        }

        /// <summary>
        /// Returns false and leaves the window as is once iterations run out; with grow 25, one
        /// call turns 1180..1280 into 1155..1305.
        /// </summary>
        public bool Grow()
        {
            if (_eloWidthIterations > 0)
            {
                _eloWidthIterations--;
                _minElo -= _eloGrow;
                _maxElo += _eloGrow;

                UnityEngine.Debug.Log("ELO "+_minElo+" to "+_maxElo);

                return true;
            }

            return false;
        }

        private RoomOptions BuildRoomOptions()
        {
            ZombieWarConfigModel gameConfig = (ZombieWarConfigModel)_gameData.GetConfiguration();

            // Recomputed from the player's current Elo and streak, so it can differ from the value
            // behind the search window.
            int averageElo = _player.elo.Value + _player.streak*gameConfig.net_streak_value;

            RoomOptions roomOptions = new RoomOptions();
            roomOptions.CustomRoomProperties = new Hashtable();
            roomOptions.CustomRoomProperties.Add("C0", averageElo);
            // Only properties listed for the lobby can be used in SQL lobby filters, and Photon's
            // SQL lobby filters only on keys C0 to C9.
            roomOptions.CustomRoomPropertiesForLobby = new[] {"C0"};
            roomOptions.IsOpen = true;
            roomOptions.IsVisible = true;

            return roomOptions;
        }

        private string GetSQLFilter()
        {
            // Strict comparisons, so rooms exactly at either bound are not matched.
            return string.Format("C0 > {0} AND C0 < {1}", _minElo, _maxElo);
        }


    }
}
