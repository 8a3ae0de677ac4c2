namespace Zaltanix.Core.Game.AssetsProviders
{
    /// <summary>Gives the game's assets (sprites, prefabs) by name.</summary>
    public interface IAssetProvider
    {
        /// <summary>logMissing false keeps a missing asset quiet (optional art).</summary>
        T ProvideResourceByName<T>(string name, bool logMissing = true) where T : UnityEngine.Object;
    }
}
