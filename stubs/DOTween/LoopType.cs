// Stand-in for DOTween's DG.Tweening.LoopType (package not available here).
namespace DG.Tweening
{
    public enum LoopType
    {
        Restart,
        Yoyo
    }
}
