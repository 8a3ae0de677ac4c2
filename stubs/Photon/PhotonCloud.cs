// Stand-in for the Photon cloud's side of matchmaking (the other players; package not available here).
using System.Linq;
using ExitGames.Client.Photon;

/// <summary>
/// The players of the Photon cloud other than this client: OpenRoom is a room one of them
/// created and waits in, listed in its lobby with all its properties.
/// </summary>
public static class PhotonCloud
{
    public static RoomInfo OpenRoom(string name, TypedLobby lobby, Hashtable customProperties, byte maxPlayers)
    {
        var room = new Room(name, lobby, customProperties, customProperties?.Keys.Select(k => k.ToString()).ToArray())
        {
            MaxPlayers = maxPlayers,
            PlayerCount = 1
        };
        PhotonNetwork.ListedRooms.Add(room);
        return room;
    }
}
