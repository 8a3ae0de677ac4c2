using UnityEngine;

namespace Zaltanix.Core.Game.AssetsProviders
{
    /// <summary>
    /// Assets from Resources by name; the engine gives a blank placeholder named after a sprite it
    /// does not have, so screens still show something.
    /// </summary>
    public class ResourcesAssetProvider : IAssetProvider
    {
        public T ProvideResourceByName<T>(string name, bool logMissing = true) where T : Object
        {
            var asset = Resources.Load<T>(name);
            if (asset == null && logMissing)
            {
                Debug.LogWarning("Asset not found: " + name);
            }

            return asset;
        }
    }
}
