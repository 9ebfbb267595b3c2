// Stand-in for DOTween (DG.Tweening): tweens, tweeners, sequences, eases and tween settings.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Linear, InCubic, OutCubic, InOutQuad, OutQuad, InOutQuint, OutBack }
    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsedDelay, position;
        internal int loops = 1, completedLoops, createdFrame;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, playing = true, backwards, independent, started, complete, killed, nested;
        internal TweenCallback onComplete, onUpdate, onStepComplete, onRewind;

        internal Tween(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            createdFrame = Time.frameCount;
            TweenRunner.Add(this);
        }

        internal abstract void Startup();
        internal abstract void Apply(float eased);
        internal abstract bool TargetGone();
        internal float FullDuration => delay + duration * Math.Max(1, loops);

        internal void Advance(float dt)
        {
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            Goto(backwards ? position - dt : position + dt);
        }

        // Renders the tween at a time (delay excluded) and fires its callbacks.
        internal void Goto(float pos)
        {
            if (!started) { started = true; Startup(); }
            bool end = loops >= 0 && pos >= duration * loops;
            if (pos < 0) pos = 0;
            int loop = end ? loops - 1 : duration > 0 ? (int)(pos / duration) : 0;
            float t = end ? 1 : duration > 0 ? pos / duration - loop : 1;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1 - t;
            int done = end ? loops : loop;
            bool stepped = done > completedLoops && !backwards, wasComplete = complete;
            position = end ? duration * loops : pos;
            completedLoops = done;
            complete = end;
            Apply(Evaluate(ease, t));
            Call(onUpdate);
            if (stepped) Call(onStepComplete);
            if (backwards && pos <= 0 && playing) { playing = false; Call(onRewind); }
            if (end && !wasComplete && !backwards)
            {
                playing = false;
                if (autoKill && !nested) killed = true;
                Call(onComplete);
            }
        }

        internal static void Call(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Debug.LogError(e); }
        }

        static float Evaluate(Ease e, float t)
        {
            float u = 1 - t;
            switch (e)
            {
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - u * u * u;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * u * u;
                case Ease.OutQuad: return 1 - u * u;
                case Ease.InOutQuint: return t < 0.5f ? 16 * t * t * t * t * t : 1 - 16 * u * u * u * u * u;
                case Ease.OutBack: { const float s = 1.70158f; float v = t - 1; return v * v * ((s + 1) * v + s) + 1; }
                default: return t;
            }
        }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete && loops >= 0) { backwards = false; Goto(duration * loops); }
            killed = true;
        }

        public void Pause() => playing = false;

        public void PlayBackwards()
        {
            backwards = true;
            playing = true;
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener(object target, float duration) : base(target, duration) { }
        public abstract Tweener ChangeStartValue(object newStartValue);
    }

    // A tweener of one value read and written through a getter and a setter.
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp;
        T start, end;
        bool startSet;

        internal ValueTweener(object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp) : base(target, duration)
        {
            this.getter = getter; this.setter = setter; this.end = end; this.lerp = lerp;
        }

        internal override void Startup() { if (!startSet) start = getter(); }
        internal override void Apply(float eased) => setter(lerp(start, end, eased));
        internal override bool TargetGone() => target is UnityEngine.Object o && o == null;

        public override Tweener ChangeStartValue(object newStartValue)
        {
            if (!(newStartValue is T)) { Debug.LogWarning("ChangeStartValue: incorrect newStartValue type (is " + newStartValue?.GetType() + ", should be " + typeof(T) + ")"); return this; }
            start = (T)newStartValue;
            startSet = true;
            return this;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

        internal Sequence() : base(null, 0) { ease = Ease.Linear; }

        public Sequence Append(Tween t) => Insert(duration, t);

        public Sequence Insert(float atPosition, Tween t)
        {
            t.nested = true;
            items.Add(new KeyValuePair<float, Tween>(atPosition, t));
            duration = Math.Max(duration, atPosition + t.FullDuration);
            return this;
        }

        internal override void Startup() { }

        internal override void Apply(float eased)
        {
            float time = eased * duration;
            foreach (var item in items)
            {
                float local = time - item.Key - item.Value.delay;
                if (local >= 0 && !item.Value.complete) item.Value.Goto(local);
            }
        }

        internal override bool TargetGone() => items.Exists(i => i.Value.TargetGone());
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independent = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween { t.onRewind = action; return t; }
    }
}
