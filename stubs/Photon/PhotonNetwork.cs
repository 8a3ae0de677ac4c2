// Stand-in for Photon PUN's PhotonNetwork (package not available here).
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// Network state of this client. No Photon server is reachable here: offline mode works as in
/// PUN (rooms are local, the player becomes actor 1), online room requests fail.
/// EngineLoop.Reset puts it back to its start state.
/// </summary>
public static class PhotonNetwork
{
    private static bool _offlineMode;

    static PhotonNetwork()
    {
        EngineLoop.OnReset += () =>
        {
            offlineMode = false;
            isMessageQueueRunning = true;
        };
    }

    public static bool offlineMode
    {
        get => _offlineMode;
        set
        {
            if (!value)
            {
                LeaveRoom();
            }

            _offlineMode = value;
        }
    }

    /// <summary>Incoming messages are held while false; local RPCs still run at once, as in PUN.</summary>
    public static bool isMessageQueueRunning { get; set; } = true;

    public static bool connected => _offlineMode;

    public static bool inRoom { get; private set; }

    public static PhotonPlayer player { get; } = new PhotonPlayer();

    /// <summary>Network time in seconds; offline it is the engine's time.</summary>
    public static double time => Time.time;

    public static void Disconnect()
    {
        offlineMode = false;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) => EnterOfflineRoom();

    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers,
        MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter, string[] expectedUsers = null) =>
        EnterOfflineRoom();

    private static bool EnterOfflineRoom()
    {
        if (!_offlineMode || inRoom)
        {
            return false;
        }

        inRoom = true;
        player.ID = 1;
        return true;
    }

    private static void LeaveRoom()
    {
        inRoom = false;
        player.ID = -1;
    }
}
