// Working replacement for DOTween (DG.Tweening), written from the game's calls.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float start;
            public Tween tween;
            public TweenCallback callback;
            public float pos = -1f;
        }

        private readonly List<Item> items = new List<Item>();
        private float lastStart;
        private int currentLoop;
        private float currentLocal;

        internal Sequence()
        {
            ease = Ease.Linear;
            DOTween.Register(this);
        }

        public Sequence Append(Tween tween)
        {
            float at = duration;
            if (Add(at, tween, null))
            {
                lastStart = at;
            }
            return this;
        }

        public Sequence Join(Tween tween)
        {
            Add(lastStart, tween, null);
            return this;
        }

        public Sequence Insert(float atPosition, Tween tween)
        {
            Add(atPosition, tween, null);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            if (!killed)
            {
                lastStart = duration;
                duration += Math.Max(interval, 0f);
            }
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            if (Add(duration, null, callback))
            {
                lastStart = duration;
            }
            return this;
        }

        private bool Add(float at, Tween tween, TweenCallback callback)
        {
            if (killed || (tween == null && callback == null))
            {
                return false;
            }
            if (tween != null)
            {
                if (tween.killed || tween.owner != null || tween == this)
                {
                    return false;
                }
                tween.owner = this;
                DOTween.Detach(tween);
                duration = Math.Max(duration, at + tween.FullDuration);
            }
            Item item = new Item { start = Math.Max(at, 0f), tween = tween, callback = callback };
            int index = items.Count;
            while (index > 0 && items[index - 1].start > item.start)
            {
                index--;
            }
            items.Insert(index, item);
            return true;
        }

        internal override void Startup()
        {
        }

        internal override void Evaluate(int loop, float local)
        {
            if (loop < currentLoop || (loop == currentLoop && local < currentLocal))
            {
                ResetItems();
                currentLoop = loop;
            }
            while (currentLoop < loop)
            {
                Run(currentLoop, duration);
                if (killed)
                {
                    return;
                }
                currentLoop++;
                currentLocal = 0f;
                if (loopType != LoopType.Yoyo)
                {
                    ResetItems();
                }
                if (loopType == LoopType.Incremental)
                {
                    foreach (Item item in items)
                    {
                        if (item.tween != null)
                        {
                            item.tween.increments++;
                        }
                    }
                }
            }
            Run(loop, local);
            currentLocal = local;
        }

        private void ResetItems()
        {
            foreach (Item item in items)
            {
                item.pos = -1f;
            }
        }

        private void Run(int loop, float local)
        {
            Item[] current = items.ToArray();
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                float back = duration - local;
                for (int i = current.Length - 1; i >= 0 && !killed; i--)
                {
                    Item item = current[i];
                    if (item.pos < 0f)
                    {
                        continue;
                    }
                    if (item.callback != null)
                    {
                        if (back < item.start)
                        {
                            item.pos = -1f;
                        }
                        continue;
                    }
                    float position = Math.Max(back - item.start, 0f);
                    if (position < item.pos)
                    {
                        item.pos = position;
                        item.tween.Goto(position);
                    }
                }
                return;
            }
            for (int i = 0; i < current.Length && !killed; i++)
            {
                Item item = current[i];
                if (local < item.start)
                {
                    continue;
                }
                if (item.callback != null)
                {
                    if (item.pos < 0f)
                    {
                        item.pos = 0f;
                        item.callback();
                    }
                    continue;
                }
                float position = Math.Min(local - item.start, item.tween.FullDuration);
                if (item.pos < 0f || position > item.pos)
                {
                    item.pos = position;
                    item.tween.Goto(position);
                }
            }
        }
    }
}
