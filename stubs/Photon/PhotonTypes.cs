// Stand-in for Photon PUN's small types: PhotonTargets, RoomOptions, TypedLobby, LobbyType, MatchmakingMode (package not available here).
using ExitGames.Client.Photon;

public enum PhotonTargets
{
    All,
    Others
}

public enum LobbyType
{
    Default,
    SqlLobby
}

public enum MatchmakingMode
{
    FillRoom
}

public class RoomOptions
{
    public Hashtable CustomRoomProperties { get; set; }
    public string[] CustomRoomPropertiesForLobby { get; set; }
    public bool IsOpen { get; set; } = true;
    public bool IsVisible { get; set; } = true;
}

public class TypedLobby
{
    public TypedLobby(string name, LobbyType type)
    {
        Name = name;
        Type = type;
    }

    public string Name { get; }
    public LobbyType Type { get; }
}
