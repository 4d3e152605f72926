// Stands in for DOTween (DG.Tweening): the tween object, the DOTween entry point and the enums the
// game names. Tweens advance on the player loop (EngineHost.TweenUpdate) by Time.deltaTime after
// their delay, linearly (the ease is stored, not applied), set the exact end value, then raise
// OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public delegate void TweenCallback();

    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        InFlash,
        OutBack,
        InOutBack,
        OutElastic,
        OutExpo
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public enum PathMode
    {
        Ignore,
        Full3D
    }

    public enum RotateMode
    {
        Fast
    }

    public abstract class Tween
    {
        internal readonly object target;
        internal readonly float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.Unset;
        internal bool autoKill = true;
        internal bool playing = true;
        internal bool started;
        internal bool complete;
        internal bool killed;
        internal TweenCallback onComplete;
        private readonly Action startup;
        private readonly Action<float> apply;
        private float waited;
        private float elapsed;
        private int loopsDone;

        internal Tween(object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
        }

        // One frame: wait out the delay, capture the start value, then move (loops and yoyo included).
        internal void Step(float dt)
        {
            if (!started)
            {
                waited += dt;
                if (waited < delay)
                {
                    return;
                }
                dt = waited - delay;
                started = true;
                startup();
            }
            if (duration <= 0f)
            {
                apply(1f);
                if (loops >= 0)
                {
                    Finish();
                }
                return;
            }
            elapsed += dt;
            while (elapsed >= duration)
            {
                loopsDone++;
                if (loops >= 0 && loopsDone >= loops)
                {
                    apply(loopType == LoopType.Yoyo && loopsDone % 2 == 0 ? 0f : 1f);
                    Finish();
                    return;
                }
                elapsed -= duration;
            }
            float p = elapsed / duration;
            apply(loopType == LoopType.Yoyo && loopsDone % 2 == 1 ? 1f - p : p);
        }

        internal void Kill(bool completeFirst)
        {
            if (completeFirst && !complete && !killed)
            {
                if (!started)
                {
                    started = true;
                    startup();
                }
                apply(loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0 ? 0f : 1f);
                Finish();
            }
            killed = true;
        }

        private void Finish()
        {
            complete = true;
            playing = false;
            if (autoKill)
            {
                killed = true;
            }
            if (onComplete != null)
            {
                // Like DOTween's safe mode, an error in a callback is logged and the loop goes on.
                try
                {
                    onComplete();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(object target, float duration, Action startup, Action<float> apply)
            : base(target, duration, startup, apply)
        {
        }
    }

    public static class DOTween
    {
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return TweenManager.Alpha(null, getter, setter, endValue, duration);
        }
    }

    // The running tweens; subscribes to the player loop on first use.
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            EngineHost.TweenUpdate += Update;
            EngineHost.ResetHooks += tweens.Clear;
        }

        internal static Tweener Add(Tweener tween)
        {
            tweens.Add(tween);
            return tween;
        }

        internal static List<Tween> OfTarget(object target)
        {
            return tweens.FindAll(t => !t.killed && ReferenceEquals(t.target, target));
        }

        private static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.target is UnityEngine.Object obj && obj == null)
                {
                    tween.killed = true;
                }
                if (!tween.killed && tween.playing)
                {
                    tween.Step(dt);
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static float Lerp(float a, float b, float t)
        {
            return t >= 1f ? b : a + (b - a) * t;
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        }

        internal static Tweener To(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 end, float duration)
        {
            Vector3 from = Vector3.zero;
            return Add(new Tweener(target, duration, () => from = getter(), t => setter(Lerp(from, end, t))));
        }

        internal static Tweener To(object target, DOGetter<float> getter, DOSetter<float> setter, float end, float duration)
        {
            float from = 0f;
            return Add(new Tweener(target, duration, () => from = getter(), t => setter(Lerp(from, end, t))));
        }

        internal static Tweener Alpha(object target, DOGetter<Color> getter, DOSetter<Color> setter, float end, float duration)
        {
            return To(target, () => getter().a, a =>
            {
                Color c = getter();
                setter(new Color(c.r, c.g, c.b, a));
            }, end, duration);
        }
    }
}
