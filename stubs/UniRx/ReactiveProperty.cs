// Stand-in for UniRx's UniRx.ReactiveProperty<T> (package not available here); hands on to R3's.
namespace UniRx
{
    public class ReactiveProperty<T> : R3.ReactiveProperty<T>
    {
    }
}
