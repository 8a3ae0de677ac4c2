namespace Zaltanix.ZombiesWar.Utils.Behaviours
{
    /// <summary>
    /// Advanced by its owner once per frame with the shared network time (not Zenject's ITickable).
    /// </summary>
    public interface ITickable
    {
        void Tick(double networkTime, float deltaTime);
    }
}
