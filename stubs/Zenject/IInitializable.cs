// Stand-in for Zenject's Zenject.IInitializable (package not available here).
namespace Zenject
{
    /// <summary>Bound as a contract, its Initialize runs from DiContainer.InitializeAll.</summary>
    public interface IInitializable
    {
        void Initialize();
    }
}
