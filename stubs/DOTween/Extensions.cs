// Working replacement for DOTween (DG.Tweening), written from the game's calls.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static void Kill(this Tween tween)
        {
            if (tween != null)
            {
                tween.killed = true;
            }
        }

        public static void Complete(this Tween tween)
        {
            if (tween != null)
            {
                tween.Goto(tween.FullDuration);
                tween.killed = true;
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            return tween.SetLoops(loops, LoopType.Restart);
        }

        public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
        {
            tween.loops = loops;
            tween.loopType = loopType;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }

        public static T OnStart<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onStart = action;
            return tween;
        }

        /// <summary>
        /// Does nothing in this stub, where every tween runs from its creation and cannot be
        /// paused; in DOTween, Play starts or resumes a paused tween.
        /// </summary>
        public static T Play<T>(this T tween) where T : Tween
        {
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localPosition;
                return s => target.localPosition = Lerp(from, endValue, s);
            });
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return LocalMoveAxis(target, 0, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return LocalMoveAxis(target, 1, endValue, duration);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration)
        {
            return LocalMoveAxis(target, 2, endValue, duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.position;
                return s => target.position = Lerp(from, endValue, s);
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return s => target.localScale = Lerp(from, endValue, s);
            });
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localEulerAngles;
                Vector3 change;
                switch (mode)
                {
                    case RotateMode.Fast:
                        change = new Vector3(DeltaAngle(from.x, endValue.x), DeltaAngle(from.y, endValue.y), DeltaAngle(from.z, endValue.z));
                        break;
                    case RotateMode.FastBeyond360:
                        change = endValue - from;
                        break;
                    // In this stub, WorldAxisAdd adds endValue to the local Euler angles; DOTween
                    // rotates by it around the world axes.
                    default:
                        change = endValue;
                        break;
                }
                return s => target.localEulerAngles = from + change * s;
            });
        }

        /// <summary>
        /// This stub ignores the mode argument and always adds byValue to the local Euler angles;
        /// DOTween honors the mode.
        /// </summary>
        public static Tweener DOBlendableLocalRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 applied = Vector3.zero;
                return s =>
                {
                    Vector3 now = byValue * s;
                    target.localEulerAngles = target.localEulerAngles + (now - applied);
                    applied = now;
                };
            });
        }

        /// <summary>
        /// Returns a Tweener that traces one parabola per jump, whereas DOTween's DOJump returns a
        /// Sequence.
        /// </summary>
        public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.position;
                return s =>
                {
                    Vector3 p = Lerp(from, endValue, s);
                    float u = s * numJumps;
                    u -= MathF.Floor(u);
                    p.y += jumpPower * 4f * u * (1f - u);
                    target.position = p;
                };
            });
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return s => target.localScale = from + punch * PunchWave(s, vibrato, elasticity);
            });
        }

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localEulerAngles;
                return s => target.localEulerAngles = from + punch * PunchWave(s, vibrato, elasticity);
            });
        }

        public static Tweener DOFieldOfView(this Camera target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.fieldOfView;
                return s => target.fieldOfView = from + (endValue - from) * s;
            });
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.color.a;
                return s =>
                {
                    Color c = target.color;
                    c.a = from + (endValue - from) * s;
                    target.color = c;
                };
            });
        }

        /// <summary>
        /// Kills the component's tweens without completing them and returns nothing; DOTween's
        /// DOKill takes an optional complete flag and returns the number of tweens killed.
        /// </summary>
        public static void DOKill(this Component target)
        {
            DOTween.KillTarget(target);
        }

        private static Tweener LocalMoveAxis(Transform target, int axis, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 start = target.localPosition;
                float from = axis == 0 ? start.x : axis == 1 ? start.y : start.z;
                return s =>
                {
                    float value = from + (endValue - from) * s;
                    Vector3 p = target.localPosition;
                    if (axis == 0)
                    {
                        p.x = value;
                    }
                    else if (axis == 1)
                    {
                        p.y = value;
                    }
                    else
                    {
                        p.z = value;
                    }
                    target.localPosition = p;
                };
            });
        }

        private static Vector3 Lerp(Vector3 a, Vector3 b, float s)
        {
            return a + (b - a) * s;
        }

        private static float DeltaAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f)
            {
                d -= 360f;
            }
            else if (d < -180f)
            {
                d += 360f;
            }
            return d;
        }

        private static float PunchWave(float s, int vibrato, float elasticity)
        {
            float wave = MathF.Sin(2f * MathF.PI * vibrato * s);
            if (wave < 0f)
            {
                wave *= elasticity;
            }
            return wave * (1f - s);
        }
    }
}
