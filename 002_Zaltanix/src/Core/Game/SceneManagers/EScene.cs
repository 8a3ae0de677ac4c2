namespace Zaltanix.Core.Game.SceneManagers
{
    /// <summary>The game's scenes by build index.</summary>
    public enum EScene
    {
        Boot = 0,
        Lobby = 1,
        Battle = 2
    }
}
