// Stand-in for Photon PUN's RoomInfo and Room (package not available here).
using System;
using ExitGames.Client.Photon;

/// <summary>A room as the lobby lists it.</summary>
public class RoomInfo
{
    internal RoomInfo(string name, TypedLobby lobby, Hashtable customProperties)
    {
        Name = name;
        Lobby = lobby;
        CustomProperties = customProperties ?? new Hashtable();
    }

    internal TypedLobby Lobby { get; }

    public string Name { get; }
    public Hashtable CustomProperties { get; }
    public bool IsOpen { get; internal set; } = true;
    public bool IsVisible { get; internal set; } = true;

    /// <summary>0: no limit.</summary>
    public byte MaxPlayers { get; internal set; }

    public int PlayerCount { get; internal set; }
}

/// <summary>The room this client is in.</summary>
public class Room : RoomInfo
{
    internal Room(string name, TypedLobby lobby, Hashtable customProperties, string[] propertiesListedInLobby)
        : base(name, lobby, customProperties)
    {
        PropertiesListedInLobby = propertiesListedInLobby ?? Array.Empty<string>();
    }

    public string[] PropertiesListedInLobby { get; }
}
