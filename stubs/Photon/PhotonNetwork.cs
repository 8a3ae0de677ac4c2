// Stand-in for Photon PUN's PhotonNetwork (package not available here).
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// This client's network state. The Photon cloud is in-process (PhotonCloud): online, after
/// ConnectUsingSettings, CreateRoom lists a room in its lobby and JoinRandomRoom joins a listed
/// room that matches; in offline mode rooms are local and unlisted, as in PUN. EngineLoop.Reset
/// puts everything back to the start state.
/// </summary>
public static class PhotonNetwork
{
    internal static readonly List<Room> ListedRooms = new List<Room>();
    private static bool _offlineMode;
    private static bool _connectedOnline;

    static PhotonNetwork()
    {
        EngineLoop.OnReset += () =>
        {
            Disconnect();
            ListedRooms.Clear();
            lobby = null;
            isMessageQueueRunning = true;
        };
    }

    public static bool offlineMode
    {
        get => _offlineMode;
        set
        {
            if (value != _offlineMode)
            {
                LeaveRoom();
                _connectedOnline = false;
                _offlineMode = value;
            }
        }
    }

    /// <summary>Incoming messages are held while false; local RPCs still run at once, as in PUN.</summary>
    public static bool isMessageQueueRunning { get; set; } = true;

    public static bool connected => _offlineMode || _connectedOnline;

    public static bool inRoom => room != null;

    public static Room room { get; private set; }

    /// <summary>The lobby of the last room request.</summary>
    public static TypedLobby lobby { get; private set; }

    public static PhotonPlayer player { get; } = new PhotonPlayer();

    /// <summary>Network time in seconds: the engine's time.</summary>
    public static double time => Time.time;

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (_offlineMode || _connectedOnline)
        {
            return false;
        }

        _connectedOnline = true;
        return true;
    }

    public static void Disconnect()
    {
        offlineMode = false;
        LeaveRoom();
        _connectedOnline = false;
    }

    /// <summary>Rooms listed in the current lobby.</summary>
    public static RoomInfo[] GetRoomList() => ListedRooms.Where(r => r.IsVisible && SameLobby(r.Lobby, lobby)).ToArray<RoomInfo>();

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!connected || inRoom)
        {
            return false;
        }

        roomOptions = roomOptions ?? new RoomOptions();
        roomName = roomName ?? Guid.NewGuid().ToString();
        if (!_offlineMode && ListedRooms.Any(r => r.Name == roomName))
        {
            return false;
        }

        lobby = typedLobby;
        var created = new Room(roomName, typedLobby, roomOptions.CustomRoomProperties, roomOptions.CustomRoomPropertiesForLobby)
        {
            IsOpen = roomOptions.IsOpen,
            IsVisible = roomOptions.IsVisible
        };
        if (!_offlineMode)
        {
            ListedRooms.Add(created);
        }

        Enter(created);
        return true;
    }

    /// <summary>
    /// Joins an open, visible, not full room of the lobby whose properties hold the expected
    /// ones and satisfy the SQL filter ("C0 > 10 AND C0 &lt; 20", on lobby-listed properties);
    /// expectedMaxPlayers 0 accepts any room size. Offline it enters a new local room.
    /// </summary>
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers,
        MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter, string[] expectedUsers = null)
    {
        if (!connected || inRoom)
        {
            return false;
        }

        lobby = typedLobby;
        if (_offlineMode)
        {
            Enter(new Room("offline room", typedLobby, null, null));
            return true;
        }

        var match = ListedRooms.FirstOrDefault(r => r.IsOpen && r.IsVisible && SameLobby(r.Lobby, typedLobby) &&
            (r.MaxPlayers == 0 || r.PlayerCount < r.MaxPlayers) &&
            (expectedMaxPlayers == 0 || r.MaxPlayers == expectedMaxPlayers) &&
            (expectedCustomRoomProperties == null || expectedCustomRoomProperties.All(p =>
                r.CustomProperties.TryGetValue(p.Key, out var v) && Equals(v, p.Value))) &&
            Matches(r, sqlLobbyFilter));
        if (match == null)
        {
            return false;
        }

        Enter(match);
        return true;
    }

    private static bool Matches(Room candidate, string sqlFilter)
    {
        if (string.IsNullOrEmpty(sqlFilter))
        {
            return true;
        }

        foreach (var condition in sqlFilter.Split(new[] { " AND ", " and " }, StringSplitOptions.RemoveEmptyEntries))
        {
            var parts = condition.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 3 || !candidate.PropertiesListedInLobby.Contains(parts[0]) ||
                !candidate.CustomProperties.TryGetValue(parts[0], out var value))
            {
                return false;
            }

            int order = Convert.ToDouble(value).CompareTo(double.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture));
            bool holds = parts[1] switch
            {
                ">" => order > 0,
                "<" => order < 0,
                ">=" => order >= 0,
                "<=" => order <= 0,
                "=" => order == 0,
                _ => order != 0
            };
            if (!holds)
            {
                return false;
            }
        }

        return true;
    }

    private static bool SameLobby(TypedLobby a, TypedLobby b) =>
        (a?.Name ?? "") == (b?.Name ?? "") && (a?.Type ?? LobbyType.Default) == (b?.Type ?? LobbyType.Default);

    private static void Enter(Room entered)
    {
        entered.PlayerCount++;
        player.ID = entered.PlayerCount;
        room = entered;
    }

    /// <summary>An emptied room closes and leaves the lobby.</summary>
    private static void LeaveRoom()
    {
        if (room != null && --room.PlayerCount == 0)
        {
            ListedRooms.Remove(room);
        }

        room = null;
        player.ID = -1;
    }
}
