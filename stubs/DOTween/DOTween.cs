// Stand-in for DOTween (DG.Tweening): tweens move their targets over game time and call
// OnComplete at their end; DelayedCall waits; Kill stops by id or target. Not DOTween's code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public class Tween
    {
        internal object id, target;
        internal float duration, elapsed, delay;
        internal bool ignoreTimeScale, killed;
        internal int loops = 1;
        internal Action<float> apply;
        internal Action onComplete;

        internal static readonly List<Tween> active = new List<Tween>();
        static Tween() { Engine.Updaters += Tick; }

        internal static T Start<T>(T t) where T : Tween { active.Add(t); return t; }
        static void Tick()
        {
            foreach (var t in active.ToList())
            {
                if (t.killed) { active.Remove(t); continue; }
                t.elapsed += t.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                if (t.Advance()) { active.Remove(t); t.onComplete?.Invoke(); }
            }
        }
        /// <summary>Moves on to the elapsed time; true when every loop is done.</summary>
        internal virtual bool Advance()
        {
            float total = delay + duration;
            while (loops != 1 && total > 0 && elapsed >= total) { elapsed -= total; if (loops > 1) loops--; apply?.Invoke(1); }
            float k = duration <= 0 ? 1 : Mathf.Clamp01((elapsed - delay) / duration);
            if (elapsed >= delay) apply?.Invoke(k);
            return elapsed >= total;
        }
        internal static void Kill(object idOrTarget)
        {
            foreach (var t in active.Where(t => Equals(t.id, idOrTarget) || Equals(t.target, idOrTarget))) t.killed = true;
        }
    }
    public class Tweener : Tween { }

    public class Sequence : Tween
    {
        readonly List<Tween> parts = new List<Tween>();
        public Sequence Append(Tween t) { active.Remove(t); parts.Add(t); duration += t.delay + t.duration; return this; }
        public Sequence PrependInterval(float interval) { delay += interval; return this; }
        internal override bool Advance()
        {
            float total = delay + duration;
            while (loops != 1 && total > 0 && elapsed >= total) { elapsed -= total; if (loops > 1) loops--; }
            float at = elapsed - delay;
            foreach (var p in parts)
            {
                if (at < 0) break;
                p.elapsed = Math.Min(at, p.delay + p.duration);
                p.Advance();
                at -= p.delay + p.duration;
            }
            return elapsed >= total;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = () => action(); return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops < 0 ? 0 : loops; return t; }
    }

    public delegate void TweenCallback();

    public static class DOTween
    {
        public static Sequence Sequence() { return Tween.Start(new Sequence()); }
        /// <summary>
        /// Always returns 0 and ignores complete. DOTween instead returns how many tweens it
        /// killed, and with complete set to true it first sends them to their end and fires their
        /// OnComplete.
        /// </summary>
        public static int Kill(object idOrTarget, bool complete = false) { Tween.Kill(idOrTarget); return 0; }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return Tween.Start(new Tween { duration = delay, ignoreTimeScale = ignoreTimeScale, onComplete = () => callback() });
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(object target, float duration, Action<float> apply)
        {
            // Progress here runs linearly. DOTween eases new tweens with OutQuad by default.
            return Tween.Start(new Tweener { target = target, duration = duration, apply = apply });
        }
        public static Tweener DOFade(this AudioSource s, float to, float duration) { float from = s.volume; return To(s, duration, k => s.volume = from + (to - from) * k); }
        public static Tweener DOFade(this SpriteRenderer s, float to, float duration) { float from = s.color.a; return To(s, duration, k => { var c = s.color; c.a = from + (to - from) * k; s.color = c; }); }
        public static Tweener DOScale(this Transform t, Vector3 to, float duration) { var from = t.localScale; return To(t, duration, k => t.localScale = Vector3.Lerp(from, to, k)); }
        public static Tweener DOScale(this Transform t, float to, float duration) { return t.DOScale(new Vector3(to, to, to), duration); }
        public static Tweener DOMove(this Transform t, Vector3 to, float duration) { var from = t.position; return To(t, duration, k => t.position = Vector3.Lerp(from, to, k)); }
        public static Tweener DOLocalMove(this Transform t, Vector3 to, float duration) { var from = t.localPosition; return To(t, duration, k => t.localPosition = Vector3.Lerp(from, to, k)); }
        public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90)
        {
            var from = t.localEulerAngles;
            // randomness is ignored, and the shake here is a fixed damped sine rather than
            // DOTween's random shake.
            return To(t, duration, k => t.localEulerAngles = k >= 1 ? from : from + strength * (float)Math.Sin(k * vibrato * Math.PI) * (1 - k));
        }
        /// <summary>
        /// Returns 0 and ignores complete, unlike DOTween, which returns the number of tweens it
        /// killed.
        /// </summary>
        public static int DOKill(this Component c, bool complete = false) { Tween.Kill(c); return 0; }
    }
}
