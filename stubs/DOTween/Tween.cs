// Stand-in for DOTween (DG.Tweening): tweens, sequences and their callbacks, advanced on the host's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

// Imported by three game files, used by none: a marker type makes each namespace exist.
namespace DG.Tweening.Core
{
    internal static class NamespaceMarker
    {
    }
}

namespace DG.Tweening.Plugins.Options
{
    internal static class NamespaceMarker
    {
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { OutQuad, InCubic, InOutCubic, InOutElastic, InOutQuad, InOutQuart, InOutSine, OutBack, OutElastic }

    public enum LoopType { Restart, Yoyo, Incremental }

    /// <summary>
    /// One animation. It waits its delay, then fires OnStart, plays its loops (OnUpdate after each
    /// frame's value is set) and at the end of the last loop fires OnComplete, then OnKill. An
    /// endless loop (-1) never completes. A tween inside a sequence is played by that sequence.
    /// </summary>
    public abstract class Tween
    {
        // Float sums of delays and durations are compared with this slack, so a tween in a
        // sequence still ends when the sequence reaches its end.
        private const float Epsilon = 1e-4f;

        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onStart, onUpdate, onComplete, onKill;
        internal Sequence owner;
        internal bool alive = true;
        internal bool started;
        internal bool completed;
        private float waited;
        private float clock;
        internal int loopIndex;
        private float loopTime;

        /// <summary>Delay plus every loop; an endless tween counts one loop.</summary>
        internal float FullDuration
        {
            get { return delay + duration * Math.Max(loops, 1); }
        }

        /// <summary>Stops the tween where it is and fires OnKill (the game always passes complete = false).</summary>
        public void Kill(bool complete = false)
        {
            if (!alive)
                return;
            alive = false;
            KillChildren();
            onKill?.Invoke();
        }

        internal void Step(float dt)
        {
            if (!alive || completed)
                return;
            if (!started)
            {
                waited += dt;
                if (waited + Epsilon < delay)
                    return;
                dt = Math.Max(0f, waited - delay);
                Begin();
                onStart?.Invoke();
                if (!alive)
                    return;
            }
            if (duration <= 0f)
            {
                Render(0f);
                onUpdate?.Invoke();
                if (loops > 0 && alive)
                    Finish();
                return;
            }
            loopTime += dt;
            var guard = 0;
            while (loopTime + Epsilon >= duration && (loops < 0 || loopIndex < loops - 1))
            {
                Render(duration);
                if (!alive)
                    return;
                loopTime = Math.Max(0f, loopTime - duration);
                loopIndex++;
                NextLoop();
                if (++guard > 1000)
                    loopTime %= duration;
            }
            var last = loops > 0 && loopTime + Epsilon >= duration;
            Render(last ? duration : loopTime);
            if (!alive)
                return;
            onUpdate?.Invoke();
            if (last && alive)
                Finish();
        }

        // Played by a sequence: moves this tween to the given time on the sequence's clock.
        internal void AdvanceTo(float localTime)
        {
            if (localTime < 0f || !alive || completed)
                return;
            var dt = Math.Max(0f, localTime - clock);
            clock = localTime;
            Step(dt);
        }

        // Back to the start, as when the owning sequence starts a new loop.
        internal void Rewind()
        {
            if (started)
            {
                loopIndex = 0;
                Render(0f);
            }
            started = completed = false;
            waited = clock = loopTime = 0f;
            loopIndex = 0;
        }

        private void Finish()
        {
            completed = true;
            onComplete?.Invoke();
            if (owner == null && alive)
            {
                alive = false;
                KillChildren();
                onKill?.Invoke();
            }
        }

        private void Begin()
        {
            started = true;
            Capture();
        }

        internal virtual void Capture()
        {
        }

        internal virtual void NextLoop()
        {
        }

        internal virtual void KillChildren()
        {
        }

        /// <summary>Sets the animated value for a time inside the current loop.</summary>
        internal abstract void Render(float time);
    }

    /// <summary>A tween of one value, from the value it finds when it starts to its end value.</summary>
    public abstract class Tweener : Tween
    {
        /// <summary>Plays backwards: jumps to the end value now and tweens to the value it had.</summary>
        public abstract Tweener From();
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> getter;
        private readonly Action<T> setter;
        private readonly Func<T, T, float, T> evaluate;
        private T startValue;
        private T endValue;
        private bool hasStart;

        internal ValueTweener(object target, Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> evaluate)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.evaluate = evaluate;
        }

        public override Tweener From()
        {
            var current = getter();
            startValue = endValue;
            endValue = current;
            hasStart = true;
            setter(startValue);
            return this;
        }

        internal override void Capture()
        {
            if (!hasStart)
            {
                startValue = getter();
                hasStart = true;
            }
        }

        // Incremental loops: each loop starts where the last ended and moves as far again.
        internal override void NextLoop()
        {
            if (loopType != LoopType.Incremental)
                return;
            var previousStart = startValue;
            startValue = endValue;
            endValue = evaluate(previousStart, endValue, 2f);
        }

        internal override void Render(float time)
        {
            var fraction = duration > 0f ? Mathf.Clamp01(time / duration) : 1f;
            if (loopType == LoopType.Yoyo && loopIndex % 2 == 1)
                fraction = 1f - fraction;
            setter(evaluate(startValue, endValue, Easing.Evaluate(ease, fraction)));
        }
    }

    /// <summary>
    /// Tweens and callbacks on one timeline. Nested tweens are played by the sequence; a new loop
    /// rewinds them and re-arms the callbacks (Yoyo plays as Restart).
    /// </summary>
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        private readonly List<Item> items = new List<Item>();
        private float appendAt;

        public Sequence Append(Tween t)
        {
            return Insert(appendAt, t);
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            return InsertCallback(appendAt, callback);
        }

        public Sequence AppendInterval(float interval)
        {
            appendAt += interval;
            duration = Math.Max(duration, appendAt);
            return this;
        }

        public Sequence PrependInterval(float interval)
        {
            foreach (var item in items)
                item.at += interval;
            appendAt += interval;
            duration += interval;
            return this;
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            t.owner = this;
            items.Add(new Item { at = atPosition, tween = t });
            var end = atPosition + t.FullDuration;
            appendAt = Math.Max(appendAt, end);
            duration = Math.Max(duration, end);
            return this;
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            items.Add(new Item { at = atPosition, callback = callback });
            duration = Math.Max(duration, atPosition);
            return this;
        }

        internal override void Render(float time)
        {
            foreach (var item in items.ToArray())
            {
                if (!alive)
                    return;
                if (item.tween != null)
                {
                    item.tween.AdvanceTo(time - item.at);
                }
                else if (!item.fired && time >= item.at)
                {
                    item.fired = true;
                    item.callback?.Invoke();
                }
            }
        }

        internal override void NextLoop()
        {
            for (var index = items.Count - 1; index >= 0; index--)
            {
                items[index].fired = false;
                items[index].tween?.Rewind();
            }
        }

        internal override void KillChildren()
        {
            foreach (var item in items)
                item.tween?.Kill();
        }
    }

    /// <summary>Keeps the live tweens; the host's frame loop advances them once a frame, after Update.</summary>
    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            HostLoop.Updating += () => Update(Time.deltaTime);
            HostLoop.Resetting += () => tweens.Clear();
        }

        public static Sequence Sequence()
        {
            return Register(new Sequence());
        }

        /// <summary>True while a tween of this target is alive and not complete.</summary>
        public static bool IsTweening(object target)
        {
            foreach (var tween in tweens)
            {
                if (tween.alive && !tween.completed && ReferenceEquals(tween.target, target))
                    return true;
            }
            return false;
        }

        internal static int KillTarget(object target)
        {
            var count = 0;
            foreach (var tween in tweens.ToArray())
            {
                if (tween.alive && ReferenceEquals(tween.target, target))
                {
                    tween.Kill();
                    count++;
                }
            }
            return count;
        }

        internal static T Register<T>(T tween) where T : Tween
        {
            tweens.Add(tween);
            return tween;
        }

        // One frame: every top-level tween advances by the frame's (scaled) time; a tween whose target was
        // destroyed is dropped silently, and one whose callback throws is logged and killed.
        internal static void Update(float deltaTime)
        {
            foreach (var tween in tweens.ToArray())
            {
                if (!tween.alive || tween.owner != null)
                    continue;
                if (tween.target is UnityEngine.Object unityObject && unityObject == null)
                {
                    tween.alive = false;
                    continue;
                }
                try
                {
                    tween.Step(deltaTime);
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                    tween.alive = false;
                }
            }
            tweens.RemoveAll(tween => !tween.alive || (tween.owner != null && !tween.owner.alive));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>-1 loops for ever; 0 counts as 1.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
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

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }
    }

    // The usual easing curves, as functions of the fraction of the loop played (0..1).
    internal static class Easing
    {
        public static float Evaluate(Ease ease, float t)
        {
            const float pi = (float)Math.PI;
            switch (ease)
            {
                case Ease.InCubic: return t * t * t;
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Pow(-2f * t + 2f, 3) / 2f;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - Pow(-2f * t + 2f, 2) / 2f;
                case Ease.InOutQuart: return t < 0.5f ? 8f * t * t * t * t : 1f - Pow(-2f * t + 2f, 4) / 2f;
                case Ease.InOutSine: return -((float)Math.Cos(pi * t) - 1f) / 2f;
                case Ease.OutBack:
                    const float c1 = 1.70158f;
                    return 1f + (c1 + 1f) * Pow(t - 1f, 3) + c1 * Pow(t - 1f, 2);
                case Ease.OutElastic:
                    if (t <= 0f || t >= 1f)
                        return t <= 0f ? 0f : 1f;
                    return Pow(2f, -10f * t) * (float)Math.Sin((10f * t - 0.75f) * (2f * pi / 3f)) + 1f;
                case Ease.InOutElastic:
                    if (t <= 0f || t >= 1f)
                        return t <= 0f ? 0f : 1f;
                    var s = (float)Math.Sin((20f * t - 11.125f) * (2f * pi / 4.5f));
                    return t < 0.5f ? -(Pow(2f, 20f * t - 10f) * s) / 2f : Pow(2f, -20f * t + 10f) * s / 2f + 1f;
                default: // OutQuad
                    return 1f - (1f - t) * (1f - t);
            }
        }

        private static float Pow(float x, float y)
        {
            return (float)Math.Pow(x, y);
        }
    }
}
