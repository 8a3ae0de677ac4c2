using UnityEngine;

namespace Zaltanix.Core.Game.Utils
{
    /// <summary>Named colours of the game's art direction (difficulties, resources, ...).</summary>
    public interface IColorLibrary
    {
        Color GetAssociatedColor(string key);
    }
}
