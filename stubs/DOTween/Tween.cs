// Stand-in for DOTween's tween core: Tween/Tweener, eases, loops, and the per-frame runner the engine stand-in calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InQuad, OutQuad, OutCubic, OutBack }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        public TweenCallback onComplete;

        internal object target;
        internal float duration;
        internal Ease ease = Ease.OutQuad; // the library's default ease
        internal int loops = 1;            // -1: forever
        internal LoopType loopType;
        internal bool paused, started, killed;
        float elapsed;                     // time into the current loop
        int loopsDone;

        // Reads the start value from the target (on the first step, as the tween starts).
        internal abstract void Begin();
        // Puts the value at eased fraction k (0 = start, 1 = end) on the target.
        internal abstract void Apply(float k);

        // Advances by dt; returns true when the tween is done.
        internal bool Step(float dt)
        {
            if (!started) { started = true; Begin(); }
            elapsed += dt;
            if (duration <= 0f) { Apply(1f); return true; }
            while (elapsed >= duration)
            {
                loopsDone++;
                if (loops >= 0 && loopsDone >= loops) { Apply(At(loopsDone - 1, 1f)); return true; }
                elapsed -= duration;
            }
            Apply(At(loopsDone, elapsed / duration));
            return false;
        }

        // Eased fraction at time t of loop number `loop`; odd loops of a yoyo run backwards.
        float At(int loop, float t)
        {
            return Eval(ease, loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - t : t);
        }

        internal static float Eval(Ease e, float t)
        {
            switch (e)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2f - t);
                case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
                case Ease.OutBack: const float s = 1.70158f; t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
                default: return t;
            }
        }
    }

    // A tween of one value between a start read from the target and an end.
    public class Tweener : Tween
    {
        readonly Action begin;
        readonly Action<float> apply;

        internal Tweener(object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
            TweenRunner.Add(this);
        }

        internal override void Begin() { begin(); }
        internal override void Apply(float k) { apply(k); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
    }

    // Runs every live tween once per frame, in creation order; tweens made during a step start on the next.
    internal static class TweenRunner
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();

        internal static void Add(Tween t) { s_Tweens.Add(t); }

        // Unscaled time is not used: no caller asks for SetUpdate(true).
        internal static void Step(float scaledDt, float unscaledDt)
        {
            foreach (var t in s_Tweens.ToArray())
            {
                if (t.killed || t.paused) continue;
                if (Dead(t.target)) { t.killed = true; continue; }
                bool done;
                try { done = t.Step(scaledDt); }
                catch (Exception e) { Debug.LogError(e.ToString()); done = true; }
                if (!done) continue;
                t.killed = true;
                if (t.onComplete == null) continue;
                try { t.onComplete(); }
                catch (Exception e) { Debug.LogError(e.ToString()); }
            }
            s_Tweens.RemoveAll(t => t.killed);
        }

        internal static void Clear() { s_Tweens.Clear(); }

        static bool Dead(object target)
        {
            var o = target as UnityEngine.Object;
            return ReferenceEquals(o, null) ? false : o == null;
        }

        // Pauses, plays or kills the tweens of a target; returns how many.
        internal static int Each(object target, Action<Tween> action)
        {
            int n = 0;
            foreach (var t in s_Tweens)
                if (!t.killed && ReferenceEquals(t.target, target)) { action(t); n++; }
            return n;
        }
    }
}
