/*
 * Exposes whether an object has been initialized.
 */
namespace Zaltanix.ZombiesWar.Utils.Behaviours
{
    public interface IInitializable
    {
        bool IsInitialized { get; }
    }
}
