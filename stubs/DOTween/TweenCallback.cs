// Stand-in for DOTween's callback and getter/setter delegates (package not available here).
namespace DG.Tweening
{
    public delegate void TweenCallback();

    namespace Core
    {
        public delegate T DOGetter<out T>();

        public delegate void DOSetter<in T>(T value);
    }
}
