using UnityEngine;

namespace zaltanix.corebase
{
    /// <summary>
    /// Settings asset of a game built on the core base; each game derives its own.
    /// </summary>
    public abstract class GameSettings : ScriptableObject
    {
    }
}
