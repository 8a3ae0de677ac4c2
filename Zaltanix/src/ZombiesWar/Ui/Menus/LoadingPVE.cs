namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>Loading screen shown while a solo battle is prepared.</summary>
    public class LoadingPVE : LoadingScreen
    {
    }
}
