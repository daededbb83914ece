// Stand-in for DOTween's Tween, Tweener, Sequence and their extension methods (DG.Tweening): only what src/ calls.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object id, target;
        internal float duration, delay, position, overshoot = 1.70158f, period;
        internal int loops = 1, createdFrame;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true, started, completed;
        internal Sequence parent;
        internal TweenCallback onStart, onUpdate, onComplete, onKill;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;
        internal abstract void Startup();
        // Shows the tween at pos (0..duration) of the given loop.
        internal abstract void Apply(int loop, float pos);
        // Back to the start values without callbacks (a sequence restarting a loop).
        internal abstract void Rewind();
    }

    public class Tweener : Tween
    {
        readonly Action startup;
        readonly Action<float> apply; // takes the eased fraction (plus the loop count for Incremental loops)

        internal Tweener(object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
        }

        internal override void Startup()
        {
            if (TweenManager.Lost(target)) { TweenManager.lost = true; return; }
            try { startup(); } catch (Exception e) { TweenManager.Failed(e); }
        }

        internal override void Apply(int loop, float pos)
        {
            float p = duration > 0 ? pos / duration : 1;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1 - p;
            float e = EaseManager.Evaluate(ease, p, overshoot, period);
            if (TweenManager.Lost(target)) { TweenManager.lost = true; return; }
            try { apply(loopType == LoopType.Incremental ? loop + e : e); } catch (Exception ex) { TweenManager.Failed(ex); }
        }

        internal override void Rewind()
        {
            if (started) Apply(0, 0);
            position = 0;
            completed = false;
        }
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
        float seqPos = -1; // -1 before the first update of a loop, so callbacks at 0 fire
        int curLoop = -1;

        internal Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t)
        {
            if (t == null) return this;
            TweenManager.Nest(t, this);
            items.Add((duration, t, null));
            duration += t.FullDuration;
            return this;
        }

        public Sequence AppendInterval(float interval) { duration += interval; return this; }

        public Sequence AppendCallback(TweenCallback callback) { items.Add((duration, null, callback)); return this; }

        internal override void Startup() { }

        internal override void Apply(int loop, float pos)
        {
            if (duration > 0) pos = EaseManager.Evaluate(ease, pos / duration, overshoot, period) * duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) pos = duration - pos;
            if (loop != curLoop)
            {
                if (curLoop >= 0)
                {
                    Run(loopType == LoopType.Yoyo && curLoop % 2 == 1 ? 0 : duration); // finish the loop being left
                    if (loopType != LoopType.Yoyo) RewindItems();
                }
                curLoop = loop;
            }
            Run(pos);
        }

        // Plays the nested tweens and callbacks between the last position and this one, in time order.
        void Run(float to)
        {
            float from = seqPos;
            seqPos = to;
            if (to >= from)
            {
                for (int i = 0; i < items.Count && active; i++)
                {
                    var it = items[i];
                    if (it.tween != null)
                    {
                        if (to >= it.at && from < it.at + it.tween.FullDuration) TweenManager.Goto(it.tween, to - it.at);
                    }
                    else if (from < it.at && it.at <= to) TweenManager.Fire(it.callback);
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0 && active; i--)
                {
                    var it = items[i];
                    if (it.tween != null)
                    {
                        if (to < it.at + it.tween.FullDuration && from > it.at) TweenManager.Goto(it.tween, Math.Max(0, to - it.at));
                    }
                    else if (to < it.at && it.at <= from) TweenManager.Fire(it.callback);
                }
            }
        }

        void RewindItems()
        {
            for (int i = items.Count - 1; i >= 0; i--) items[i].tween?.Rewind();
            seqPos = -1;
        }

        internal override void Rewind()
        {
            RewindItems();
            curLoop = -1;
            position = 0;
            completed = false;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { t.ease = ease; t.overshoot = overshoot; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetRecyclable<T>(this T t, bool recyclable) where T : Tween => t; // pooling only: nothing to keep
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) { if (t != null) TweenManager.Kill(t, complete); }
        public static bool IsActive(this Tween t) => t != null && t.active;
        /// <summary>
        /// This stub has no pause state, so IsPlaying is true for every active tween that has not
        /// completed. In DOTween it also turns false while the tween is paused.
        /// </summary>
        public static bool IsPlaying(this Tween t) => t != null && t.active && !t.completed;
        public static float Duration(this Tween t, bool includeLoops = true) => t == null ? 0 : includeLoops ? t.FullDuration : t.duration;
    }
}
