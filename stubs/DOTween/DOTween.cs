// Stand-in for DOTween's static entry point and tween manager (DG.Tweening): only what src/ calls.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // The hidden object that drives every tween from Update, as the real plug-in's does.
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update() => TweenManager.Update(Time.deltaTime);
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public static class DOTween
    {
        public static Sequence Sequence() => TweenManager.Add(new Sequence());

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            TweenManager.To(null, getter, setter, endValue, duration, Mathf.LerpUnclamped);
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            TweenManager.To(null, getter, setter, endValue, duration, Vector3.LerpUnclamped);
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            TweenManager.To(null, getter, setter, endValue, duration, Color.LerpUnclamped);
        // The "virtual" tween: from startValue to endValue, handing each value to the setter.
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            To(() => startValue, setter, endValue, duration);

        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null) return 0;
            int n = 0;
            foreach (var t in TweenManager.Active())
                if (t.active && TweenManager.Matches(t, targetOrId)) { TweenManager.Kill(t, complete); n++; }
            return n;
        }

        public static bool IsTweening(object targetOrId)
        {
            if (targetOrId == null) return false;
            foreach (var t in TweenManager.Active()) if (t.active && TweenManager.Matches(t, targetOrId)) return true;
            return false;
        }
    }

    internal static class TweenManager
    {
        static readonly List<Tween> active = new List<Tween>(); // root tweens only: a nested tween belongs to its sequence
        static DOTweenComponent driver;
        internal static bool lost; // set when a tween's target is gone or its setter threw during this update

        internal static T Add<T>(T t) where T : Tween
        {
            if (driver == null)
            {
                var go = new GameObject("[DOTween]") { hideFlags = HideFlags.HideInHierarchy };
                driver = go.AddComponent<DOTweenComponent>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            t.createdFrame = Time.frameCount;
            active.Add(t);
            return t;
        }

        internal static Tweener To<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            T start = default;
            return Add(new Tweener(target, duration, () => start = getter(), f => setter(lerp(start, endValue, f))));
        }

        internal static Tween[] Active() => active.ToArray();
        internal static bool Matches(Tween t, object targetOrId) => ReferenceEquals(t.target, targetOrId) || (t.id != null && t.id.Equals(targetOrId));
        internal static bool Lost(object target) => target is UnityEngine.Object o && o == null;
        internal static void Nest(Tween t, Sequence parent) { active.Remove(t); t.parent = parent; }

        // One frame: a tween plays from the update after the one it was made in; its delay runs first.
        internal static void Update(float dt)
        {
            foreach (var t in active.ToArray())
            {
                if (!t.active || t.createdFrame == Time.frameCount) continue;
                if (Lost(t.target)) { Kill(t, false); continue; }
                float step = dt;
                if (t.delay > 0)
                {
                    t.delay -= dt;
                    if (t.delay > 0) continue;
                    step = -t.delay;
                    t.delay = 0;
                }
                lost = false;
                Goto(t, t.position + step);
                if (lost || t.completed) Kill(t, false);
            }
        }

        // Moves a tween to a position on its timeline (loops included), firing OnStart, OnUpdate and OnComplete.
        internal static void Goto(Tween t, float to)
        {
            if (!t.started)
            {
                t.started = true;
                t.Startup();
                Fire(t.onStart);
            }
            float full = t.FullDuration;
            if (to > full) to = full;
            if (to < 0) to = 0;
            int loop;
            float pos = t.duration;
            if (t.duration > 0)
            {
                loop = (int)(to / t.duration);
                pos = to - loop * t.duration;
                if (t.loops >= 0 && loop >= t.loops) { loop = t.loops - 1; pos = t.duration; }
            }
            else loop = Math.Max(t.loops, 1) - 1;
            t.position = to;
            t.Apply(loop, pos);
            if (!t.active) return;
            Fire(t.onUpdate);
            if (!t.active) return;
            bool done = to >= full;
            if (done && !t.completed) { t.completed = true; Fire(t.onComplete); }
            else if (!done) t.completed = false;
        }

        // Kill with complete jumps to the end values and fires OnComplete first (not for infinite loops).
        internal static void Kill(Tween t, bool complete)
        {
            if (!t.active || t.parent != null) return;
            if (complete && t.loops >= 0 && !t.completed) Goto(t, t.FullDuration);
            Despawn(t);
        }

        static void Despawn(Tween t)
        {
            if (!t.active) return;
            t.active = false;
            active.Remove(t);
            Fire(t.onKill);
            if (t is Sequence s) foreach (var item in s.items) if (item.tween != null) Despawn(item.tween);
        }

        // As the real one's safe mode: an error in a callback or setter is logged, not thrown.
        internal static void Fire(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Debug.LogWarning("DOTween: an error inside a tween callback was taken care of ► " + e); }
        }

        internal static void Failed(Exception e)
        {
            lost = true;
            Debug.LogWarning("DOTween: a tween's target is missing or its setter failed; the tween is killed ► " + e.Message);
        }
    }
}
