// Stand-in for Unity's UnityEngine.UI.LayoutRebuilder (engine not available here): there is no
// layout pass, so marking for rebuild has nothing to do.
namespace UnityEngine.UI
{
    public static class LayoutRebuilder
    {
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
        }
    }
}
