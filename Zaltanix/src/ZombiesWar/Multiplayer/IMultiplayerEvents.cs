namespace Zaltanix.ZombiesWar.Multiplayer
{
    /// <summary>
    /// Receiver of MultiplayerMachine's callbacks.
    /// </summary>
    public interface IMultiplayerEvents
    {
        void OnNewInfoForPlayer(int actorNr);
    }
}
