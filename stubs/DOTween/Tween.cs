// Working replacement for DOTween (DG.Tweening), written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// This stub defines only eight eases, far fewer than DOTween's Ease enum.
    /// </summary>
    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InOutSine,
        OutQuad,
        OutCirc,
        OutExpo,
        OutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    /// <summary>
    /// LocalAxisAdd, which DOTween's RotateMode has, is not defined in this stub.
    /// </summary>
    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        WorldAxisAdd
    }

    public abstract class Tween
    {
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal TweenCallback onStart;
        internal object target;
        internal bool started;
        internal bool killed;
        internal double clock;
        internal int increments;

        internal float FullDuration
        {
            get
            {
                if (duration <= 0f)
                {
                    return 0f;
                }
                return loops < 0 ? float.PositiveInfinity : duration * loops;
            }
        }

        internal void Advance(float deltaTime)
        {
            clock += deltaTime;
            Goto((float)clock);
            if ((float)clock >= FullDuration)
            {
                // A tween is always killed when it reaches its end here; DOTween can keep it alive
                // when autoKill is turned off, a setting this stub does not offer.
                killed = true;
            }
        }

        internal void Goto(float time)
        {
            if (killed)
            {
                return;
            }
            if (!started)
            {
                started = true;
                if (TargetGone())
                {
                    killed = true;
                    return;
                }
                Startup();
                DOTween.Run(onStart);
            }
            float full = FullDuration;
            bool atEnd = time >= full;
            float elapsed = atEnd ? full : time;
            int loop;
            float local;
            if (full <= 0f)
            {
                loop = 0;
                local = duration;
            }
            else if (atEnd)
            {
                loop = loops - 1;
                local = duration;
            }
            else
            {
                loop = (int)(elapsed / duration);
                if (loops > 0 && loop > loops - 1)
                {
                    loop = loops - 1;
                }
                local = Math.Clamp(elapsed - loop * duration, 0f, duration);
            }
            Evaluate(loop, local);
            if (killed || !atEnd)
            {
                return;
            }
            DOTween.Run(onComplete);
        }

        internal bool TargetGone()
        {
            return target is UnityEngine.Object o && o == null;
        }

        internal abstract void Startup();

        internal abstract void Evaluate(int loop, float local);
    }

    public class Tweener : Tween
    {
        private readonly Func<Action<float>> setup;
        private Action<float> apply;

        internal Tweener(object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
            DOTween.Register(this);
        }

        internal override void Startup()
        {
            apply = setup();
        }

        internal override void Evaluate(int loop, float local)
        {
            if (TargetGone())
            {
                killed = true;
                return;
            }
            float fraction = duration > 0f ? local / duration : 1f;
            float s;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                s = DOTween.EaseValue(ease, 1f - fraction);
            }
            else
            {
                s = DOTween.EaseValue(ease, fraction);
                if (loopType == LoopType.Incremental)
                {
                    s += loop;
                }
            }
            apply(s + increments);
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static TweenDriver driver;

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        internal static void Register(Tween tween)
        {
            // The driver object is not kept across scene loads, so after a load the next new tween
            // clears all earlier ones; DOTween keeps its manager with DontDestroyOnLoad.
            if (driver == null)
            {
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                driver = go.AddComponent<TweenDriver>();
            }
            tweens.Add(tween);
        }

        internal static void Run(TweenCallback callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void Detach(Tween tween)
        {
            tweens.Remove(tween);
        }

        internal static void Tick(float deltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                tween.Advance(deltaTime);
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static void KillTarget(object target)
        {
            foreach (Tween tween in tweens)
            {
                if (ReferenceEquals(tween.target, target))
                {
                    tween.killed = true;
                }
            }
        }

        internal static float EaseValue(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InSine:
                    return 1f - MathF.Cos(t * MathF.PI / 2f);
                case Ease.OutSine:
                    return MathF.Sin(t * MathF.PI / 2f);
                case Ease.InOutSine:
                    return -(MathF.Cos(MathF.PI * t) - 1f) / 2f;
                case Ease.OutQuad:
                    return 1f - (1f - t) * (1f - t);
                case Ease.OutCirc:
                    return MathF.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.OutExpo:
                    return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
                case Ease.OutBack:
                    const float c1 = 1.70158f;
                    const float c3 = c1 + 1f;
                    return 1f + c3 * (t - 1f) * (t - 1f) * (t - 1f) + c1 * (t - 1f) * (t - 1f);
                default:
                    return t;
            }
        }
    }

    internal sealed class TweenDriver : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Tick(Time.deltaTime);
        }
    }
}
