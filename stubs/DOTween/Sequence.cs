// Stand-in for DOTween's DG.Tweening.Sequence (package not available here).
using System.Collections.Generic;

namespace DG.Tweening
{
    /// <summary>
    /// A timeline of nested tweens and callbacks. Items run in time order; a callback fires once
    /// per loop when the timeline reaches its place. Once started it can't be changed.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private readonly List<Item> _items = new List<Item>();
        private int _loop = -1;

        internal Sequence()
        {
            Ease = Ease.Linear;
            TweenManager.Add(this);
        }

        internal Sequence Add(float position, Tween tween, TweenCallback callback)
        {
            if (!Active || Started || (tween != null && (!tween.Active || tween.Parent != null)))
            {
                return this;
            }

            if (tween != null)
            {
                tween.Parent = this;
                TweenManager.Remove(tween);
            }

            int index = _items.FindIndex(i => i.Position > position);
            _items.Insert(index < 0 ? _items.Count : index, new Item { Position = position, Tween = tween, Callback = callback });
            Duration = System.Math.Max(Duration, position + (tween?.FullDuration ?? 0));
            return this;
        }

        internal Sequence AppendInterval(float interval)
        {
            if (Active && !Started)
            {
                Duration += interval;
            }

            return this;
        }

        internal override void Render(float localTime, int loop)
        {
            if (loop != _loop)
            {
                if (_loop >= 0 && LoopType == LoopType.Restart)
                {
                    Advance(Duration);
                    RewindItems();
                }

                _items.ForEach(i => i.Fired = false);
                _loop = loop;
            }

            Advance(localTime);
        }

        private void Advance(float time)
        {
            foreach (var item in _items.ToArray())
            {
                if (item.Tween != null)
                {
                    if (time >= item.Position || item.Tween.Started)
                    {
                        item.Tween.Goto(System.Math.Min(time - item.Position, item.Tween.FullDuration), true);
                    }
                }
                else if (time >= item.Position && !item.Fired)
                {
                    item.Fired = true;
                    item.Callback();
                }
            }
        }

        internal override void Rewind()
        {
            base.Rewind();
            RewindItems();
            _loop = -1;
        }

        private void RewindItems()
        {
            for (int i = _items.Count - 1; i >= 0; i--)
            {
                _items[i].Tween?.Rewind();
            }
        }

        private sealed class Item
        {
            public float Position;
            public Tween Tween;
            public TweenCallback Callback;
            public bool Fired;
        }
    }
}
