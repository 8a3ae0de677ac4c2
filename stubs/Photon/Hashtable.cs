// Stand-in for Photon's ExitGames.Client.Photon.Hashtable (package not available here).
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
    }
}
