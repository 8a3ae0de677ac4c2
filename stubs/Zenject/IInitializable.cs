// Stand-in for Zenject's Zenject.IInitializable (package not available here).
namespace Zenject
{
    /// <summary>Scene objects implement it; with no scene context here, whoever builds the scene calls Initialize.</summary>
    public interface IInitializable
    {
        void Initialize();
    }
}
