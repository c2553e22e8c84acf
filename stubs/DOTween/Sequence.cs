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

        internal Sequence()
        {
            DOTween.Register(this);
        }

        public Sequence Append(Tween tween)
        {
            lastStart = duration;
            Add(duration, tween, null);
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
            lastStart = duration;
            duration += Math.Max(interval, 0f);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            lastStart = duration;
            Add(duration, null, callback);
            return this;
        }

        private void Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                DOTween.Detach(tween);
                duration = Math.Max(duration, at + tween.FullDuration);
            }
            Item item = new Item { start = at, tween = tween, callback = callback };
            int index = items.Count;
            while (index > 0 && items[index - 1].start > item.start)
            {
                index--;
            }
            items.Insert(index, item);
        }

        internal override void Startup()
        {
        }

        /// <summary>
        /// This stub ignores the sequence's own ease and treats Yoyo loops as Restart, so items
        /// only play forward; DOTween applies both the ease and Yoyo to a whole Sequence.
        /// </summary>
        internal override void Evaluate(int loop, float local)
        {
            while (currentLoop < loop)
            {
                Run(duration);
                if (killed)
                {
                    return;
                }
                currentLoop++;
                foreach (Item item in items)
                {
                    item.pos = -1f;
                    if (loopType == LoopType.Incremental && item.tween != null)
                    {
                        item.tween.increments++;
                    }
                }
            }
            Run(local);
        }

        private void Run(float local)
        {
            for (int i = 0; i < items.Count && !killed; i++)
            {
                Item item = items[i];
                if (local < item.start)
                {
                    continue;
                }
                if (item.callback != null)
                {
                    if (item.pos < 0f)
                    {
                        item.pos = 0f;
                        DOTween.Run(item.callback);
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
