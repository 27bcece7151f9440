// Stand-in for DOTween (DG.Tweening, Demigiant): tweens, sequences and the DOTween class. Tweens
// advance once per frame (UnityEngine.StandIn.Frames.OnStep, by Time.deltaTime), read their
// start value when they start (after any delay), go linearly to the end, then run onComplete and
// are killed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        public object target { get; internal set; }
        /// <summary>False once killed.</summary>
        public bool active { get; internal set; } = true;
        /// <summary>True once started (any delay over).</summary>
        public bool playedOnce { get; private set; }
        /// <summary>Time reached inside the tween, delay excluded.</summary>
        public float position { get; private set; }

        internal float delay, duration, elapsed;
        internal bool isPlaying = true, isComplete, started, nested;
        internal int completedLoops;

        internal float Span => delay + duration;
        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        internal abstract void Startup();
        internal abstract void Evaluate(float pos);

        /// <summary>Goes to time t (delay included), starting the tween if due, firing onComplete at the end.</summary>
        internal void Goto(float t)
        {
            // Frame steps summed in floats fall just short of the end; that counts as the end.
            if (t > 0 && t >= Span - 1e-4f) t = Span;
            elapsed = t;
            if (TargetGone || (!started && t < delay)) return;
            if (!started) { started = playedOnce = true; Startup(); }
            position = Math.Clamp(t - delay, 0, duration);
            Evaluate(position);
            if (t < Span) { isComplete = false; completedLoops = 0; return; }
            if (isComplete) return;
            isComplete = true;
            completedLoops = 1;
            onComplete?.Invoke();
        }

        public void Play() { if (active && !isComplete) isPlaying = true; }
        public bool IsPlaying() => active && isPlaying;
        public bool IsComplete() => isComplete;
        public int CompletedLoops() => completedLoops;

        /// <summary>Back to the start values, paused.</summary>
        public void Rewind()
        {
            if (!active) return;
            isPlaying = false;
            if (started) Goto(0); else elapsed = 0;
        }

        public void Complete()
        {
            if (!active || nested || isComplete) return;
            Goto(Span);
            Kill();
        }

        public void Kill(bool complete = false)
        {
            if (!active || nested) return;
            if (complete) Goto(Span);
            active = isPlaying = false;
            DOTween.tweens.Remove(this);
        }
    }

    public abstract class Tweener : Tween { }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> parts = new List<(float, Tween)>();
        float last;

        /// <summary>Plays t after everything appended so far; t no longer runs on its own.</summary>
        public Sequence Append(Tween t)
        {
            DOTween.tweens.Remove(t);
            t.nested = true;
            parts.Add((duration, t));
            duration += t.Span;
            return this;
        }

        internal override void Startup() { }

        internal override void Evaluate(float pos)
        {
            bool back = pos < last;
            last = pos;
            for (int k = 0; k < parts.Count; k++)
            {
                var (at, t) = parts[back ? parts.Count - 1 - k : k];
                if (!back && t.isComplete) continue;
                if (t.started || pos > at) t.Goto(Math.Max(pos - at, 0));
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        static DOTween() { UnityEngine.StandIn.Frames.OnStep += Step; }

        internal static T Add<T>(T t) where T : Tween { tweens.Add(t); return t; }

        public static Sequence Sequence() => Add(new Sequence());

        /// <summary>Drops every tween (for a fresh scene; Frames.Reset does not reach DOTween).</summary>
        public static int KillAll()
        {
            int n = tweens.Count;
            foreach (var t in tweens.ToArray()) t.Kill();
            return n;
        }

        internal static int ForTarget(object target, Action<Tween> action)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (t.active && Equals(t.target, target)) { action(t); n++; }
            return n;
        }

        static void Step()
        {
            float dt = Time.deltaTime;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || !t.isPlaying) continue;
                if (t.TargetGone) { t.Kill(); continue; }
                try { t.Goto(t.elapsed + dt); }
                catch (Exception e) { Debug.LogException(e); }
                if (t.isComplete) t.Kill();
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }
}
