// Stands in for DOTween (DG.Tweening): tweens, sequences, eases and tween settings, run on the host's simulated clock (Host.Frame).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Unset, Linear, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InBack, OutBack, OutBounce }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, LocalAxisAdd }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D }

    public class Tween
    {
        internal object target;
        internal float duration, delay, pos;
        internal int loops = 1;                 // -1: infinite
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool playing, started, done, killed, inSequence;
        internal TweenCallback onStart, onUpdate, onComplete;
        internal const float Eps = 1e-4f;       // the simulated clock sums float steps

        internal Tween(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            DOTween.Add(this);
        }

        internal virtual float Duration => duration;
        // Length inside a sequence (an infinite loop counts once there).
        internal float Span => delay + Duration * Math.Max(loops, 1);
        internal bool TargetDestroyed => target is UnityEngine.Object o && o == null;
        internal virtual void Startup() { }
        internal virtual void Apply(float e) { }

        // Moves the tween to p seconds after it began playing (delay included).
        internal void Goto(float p)
        {
            if (killed || done)
                return;
            if (TargetDestroyed)
            {
                killed = true;
                return;
            }
            pos = p;
            if (p < delay - Eps)
                return;
            if (!started)
            {
                started = true;
                Startup();
                onStart?.Invoke();
                if (killed)
                    return;
            }
            float d = Duration, run = p - delay;
            bool end = loops > 0 && run >= d * loops - Eps;
            int loop = 0;
            float t = 1;
            if (end)
                loop = loops - 1;
            else if (d > 0)
            {
                loop = (int)(run / d);
                t = run / d - loop;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
                t = 1 - t;
            Apply(DOTween.Evaluate(ease, t));
            onUpdate?.Invoke();
            if (end)
            {
                done = true;
                onComplete?.Invoke();
                if (!inSequence)
                    Kill();
            }
        }

        // Jumps to the end and fires OnComplete; no effect on infinite loops.
        public void Complete()
        {
            if (!killed && loops > 0)
                Goto(float.PositiveInfinity);
        }

        public void Kill(bool complete = false)
        {
            if (complete)
                Complete();
            if (killed)
                return;
            killed = true;
            playing = false;
        }
    }

    // A tween of one value: startup reads the start value, apply sets the value for an eased time.
    public class Tweener : Tween
    {
        internal Action startup, from;
        internal Action<float> apply;

        internal Tweener(object target, float duration) : base(target, duration) { }
        internal override void Startup() => startup();
        internal override void Apply(float e) => apply(e);

        internal static Tweener Make<T>(object target, float duration, Func<T> get, Action<T> set, T end, Func<T, T, float, T> lerp)
        {
            var t = new Tweener(target, duration);
            T start = default(T);
            bool isFrom = false;
            t.startup = () =>
            {
                if (!isFrom)
                    start = get();
            };
            t.apply = e => set(lerp(start, end, e));
            // From: the target jumps to the given value now and tweens back to the value it had.
            t.from = () =>
            {
                isFrom = true;
                start = end;
                end = get();
                set(start);
            };
            return t;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
        float tail;

        internal Sequence() : base(null, 0)
        {
            ease = Ease.Linear;
        }

        internal override float Duration => tail;

        public Sequence Append(Tween t)
        {
            t.inSequence = true;
            t.playing = false;
            items.Add(new KeyValuePair<float, Tween>(tail, t));
            tail += t.Span;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            tail += interval;
            return this;
        }

        internal override void Apply(float e)
        {
            float time = e >= 1 ? float.PositiveInfinity : e * tail;
            foreach (var item in items)
            {
                if (time >= item.Key - Eps)
                    item.Value.Goto(time - item.Key);
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        internal static void Add(Tween t)
        {
            if (!hooked)
            {
                hooked = true;
                Host.Frame += Update;
                Host.Cleared += KillAll;
            }
            tweens.Add(t);
        }

        static void Update(float dt)
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.playing && !t.killed && !t.inSequence)
                    t.Goto(t.pos + dt);
            }
            tweens.RemoveAll(t => t.killed || t.inSequence || t.TargetDestroyed);
        }

        static void KillAll()
        {
            foreach (var t in tweens)
                t.killed = true;
            tweens.Clear();
        }

        // Playing tweens of a target, for DOKill/DOComplete.
        internal static List<Tween> Of(object target) => tweens.FindAll(t => t.target == target && !t.killed && !t.inSequence);

        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Tweener.Make(null, duration, () => getter(), v => setter(v), endValue, Lerp);

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
            => Tweener.Make(null, duration, () => (float)getter(), v => setter((int)Math.Round(v)), endValue, Lerp);

        internal static float Lerp(float a, float b, float e) => a + (b - a) * e;

        internal static float Evaluate(Ease ease, float t)
        {
            const float c1 = 1.70158f, c3 = c1 + 1;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutSine: return (1 - (float)Math.Cos(Math.PI * t)) / 2;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - 4 * (1 - t) * (1 - t) * (1 - t);
                case Ease.InBack: return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack: return 1 + c3 * (t - 1) * (t - 1) * (t - 1) + c1 * (t - 1) * (t - 1);
                case Ease.OutBounce:
                    const float n = 7.5625f, d = 2.75f;
                    if (t < 1 / d) return n * t * t;
                    if (t < 2 / d) return n * (t -= 1.5f / d) * t + 0.75f;
                    if (t < 2.5f / d) return n * (t -= 2.25f / d) * t + 0.9375f;
                    return n * (t -= 2.625f / d) * t + 0.984375f;
                default: return t * (2 - t);    // OutQuad, also for Unset
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
            t.loopType = loopType;
            return t;
        }

        public static T From<T>(this T t) where T : Tweener
        {
            t.from();
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

    }

    public static class TweenExtensions
    {
        /// <summary>
        /// A new tween or sequence in this stub stays still until Play is called, because playing
        /// starts out false. DOTween, by default, starts every tween and sequence playing as soon
        /// as it is created, so there Play is needed only after a pause.
        /// </summary>
        public static T Play<T>(this T t) where T : Tween
        {
            if (!t.killed && !t.inSequence)
                t.playing = true;
            return t;
        }
    }
}
