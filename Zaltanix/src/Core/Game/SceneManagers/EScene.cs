namespace Zaltanix.Core.Game.SceneManagers
{
    /// <summary>The game's scenes by build index.</summary>
    public enum EScene
    {
        Lobby = 1
    }
}
