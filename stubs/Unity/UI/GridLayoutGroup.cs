// Stand-in for Unity's UnityEngine.UI.GridLayoutGroup (engine not available here): children are
// not laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : UIBehaviour
    {
    }
}
