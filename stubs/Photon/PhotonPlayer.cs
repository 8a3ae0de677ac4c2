// Stand-in for Photon PUN's PhotonPlayer (package not available here).
/// <summary>A player of the room; ID is the actor number, -1 outside a room.</summary>
public class PhotonPlayer
{
    public int ID { get; internal set; } = -1;
}
