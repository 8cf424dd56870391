// Stand-in for DOTween, not DOTween itself: the four tweens that the game's scripts start. Each
// moves its value linearly, from where it was to the end value, over the duration in scaled frame
// time, then calls onComplete; several may run on one target at once.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// DOTween's RotateMode has further values, such as Fast and LocalAxisAdd, while this stub has
    /// only FastBeyond360.
    /// </summary>
    public enum RotateMode
    {
        FastBeyond360
    }

    public class Tweener
    {
        public TweenCallback onComplete;
        internal static readonly List<Tweener> running = new List<Tweener>();
        float duration, elapsed;
        Action<float> apply;

        internal static Tweener Run(float duration, Action<float> apply)
        {
            var t = new Tweener { duration = duration, apply = apply };
            running.Add(t);
            return t;
        }

        internal static void Advance(float dt)
        {
            foreach (var t in running.ToList())
            {
                t.elapsed += dt;
                var done = t.elapsed >= t.duration - Engine.Epsilon;
                t.apply(done ? 1 : t.elapsed / t.duration);
                if (done)
                {
                    running.Remove(t);
                    t.onComplete?.Invoke();
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            var from = target.color;
            return Tweener.Run(duration, p => target.color = new Color(from.r + (endValue.r - from.r) * p,
                from.g + (endValue.g - from.g) * p, from.b + (endValue.b - from.b) * p, from.a + (endValue.a - from.a) * p));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            To(target.localScale, endValue, duration, v => target.localScale = v);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            To(target.localPosition, endValue, duration, v => target.localPosition = v);

        /// <summary>
        /// The mode argument is ignored in this stub, so the angles simply run linearly from the
        /// current local angles, whereas DOTween honours the mode, with FastBeyond360 allowing a
        /// spin past 360 degrees.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode) =>
            To(target.localEulerAngles, endValue, duration, v => target.localEulerAngles = v);

        static Tweener To(Vector3 from, Vector3 to, float duration, Action<Vector3> set) =>
            Tweener.Run(duration, p => set(from + (to - from) * p));
    }
}
