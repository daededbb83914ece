// Stand-in for TouchScript's TouchManager, ITouch, TouchEventArgs and TouchHit (older API): only what src/ calls, plus the player's TouchInput.
using System;
using System.Collections.Generic;
using System.Linq;
using TouchScript.Gestures;
using TouchScript.Hit;
using TouchScript.Layers;
using UnityEngine;

namespace TouchScript
{
    public interface ITouch
    {
        int Id { get; }
        Vector2 Position { get; }
        Vector2 PreviousPosition { get; }
        Transform Target { get; }
        TouchLayer Layer { get; }
        TouchHit Hit { get; }
    }

    internal sealed class TouchPoint : ITouch
    {
        public int Id { get; }
        public Vector2 Position { get; set; }
        public Vector2 PreviousPosition { get; set; }
        public Transform Target { get; set; }
        public TouchLayer Layer { get; set; }
        public TouchHit Hit { get; set; }
        internal readonly List<Gesture> gestures = new List<Gesture>();
        public TouchPoint(int id, Vector2 p) { Id = id; Position = PreviousPosition = p; }
    }

    public class TouchEventArgs : EventArgs
    {
        public IList<ITouch> Touches { get; }
        public TouchEventArgs(IList<ITouch> touches) { Touches = touches; }
    }

    /// <summary>Stand-in only: the player's fingers. Touches are processed by TouchManager on the next frame.</summary>
    public static class TouchInput
    {
        internal enum Kind { Begin, Move, End, Cancel }
        internal static readonly List<(Kind kind, int id, Vector2 pos)> pending = new List<(Kind, int, Vector2)>();
        static int nextId = 1;

        public static int Begin(Vector2 screenPosition)
        {
            _ = TouchManager.Instance;
            var id = nextId++;
            pending.Add((Kind.Begin, id, screenPosition));
            return id;
        }
        public static void Move(int id, Vector2 screenPosition) => pending.Add((Kind.Move, id, screenPosition));
        public static void End(int id) => pending.Add((Kind.End, id, default(Vector2)));
        public static void Cancel(int id) => pending.Add((Kind.Cancel, id, default(Vector2)));
    }

    public sealed class TouchManager : MonoBehaviour
    {
        static TouchManager instance;
        internal static readonly HashSet<Gesture> toReset = new HashSet<Gesture>();
        readonly List<TouchPoint> touches = new List<TouchPoint>();

        public static TouchManager Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("TouchManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<TouchManager>();
                }
                return instance;
            }
        }

        public event EventHandler<TouchEventArgs> TouchesBegan, TouchesMoved, TouchesEnded, TouchesCancelled;
        public int NumberOfTouches => touches.Count;
        public float DotsPerCentimeter => Dpcm;
        internal static float Dpcm => (Screen.dpi > 0 ? Screen.dpi : 96f) / 2.54f;

        void Awake()
        {
            if (instance == null) instance = this;
            else if (instance != this) Destroy(this);
        }

        void OnDestroy() { if (instance == this) instance = null; }

        void Update()
        {
            foreach (var t in touches) t.PreviousPosition = t.Position;
            List<TouchPoint> began = new List<TouchPoint>(), moved = new List<TouchPoint>(), ended = new List<TouchPoint>(), cancelled = new List<TouchPoint>();
            var ops = TouchInput.pending.ToArray();
            TouchInput.pending.Clear();
            foreach (var op in ops)
            {
                var t = touches.Concat(began).FirstOrDefault(x => x.Id == op.id);
                if (op.kind == TouchInput.Kind.Begin) began.Add(new TouchPoint(op.id, op.pos));
                else if (t == null || ended.Contains(t) || cancelled.Contains(t)) continue;
                else if (op.kind == TouchInput.Kind.Move)
                {
                    if (t.Position == op.pos) continue;
                    t.Position = op.pos;
                    if (!moved.Contains(t)) moved.Add(t);
                }
                else (op.kind == TouchInput.Kind.End ? ended : cancelled).Add(t);
            }

            foreach (var t in began)
            {
                touches.Add(t);
                HitTest(t, null);
                if (t.Target != null) Offer(t, t.Target, null);
            }
            Raise(TouchesBegan, began);
            Dispatch(moved, TouchInput.Kind.Move);
            Raise(TouchesMoved, moved);
            foreach (var t in ended) touches.Remove(t);
            Dispatch(ended, TouchInput.Kind.End);
            Raise(TouchesEnded, ended);
            foreach (var t in cancelled) touches.Remove(t);
            Dispatch(cancelled, TouchInput.Kind.Cancel);
            Raise(TouchesCancelled, cancelled);

            foreach (var g in Gesture.all.ToArray()) if (g != null) g.frameUpdate();
            var done = toReset.ToArray();
            toReset.Clear();
            foreach (var g in done) g.resetGesture();
        }

        void Raise(EventHandler<TouchEventArgs> e, List<TouchPoint> list)
        {
            if (e != null && list.Count > 0) e(this, new TouchEventArgs(list.Cast<ITouch>().ToList()));
        }

        // Layers by their camera's depth, highest first; the first layer with a hit takes the touch.
        static void HitTest(TouchPoint t, Transform exclude)
        {
            t.Target = null; t.Layer = null; t.Hit = null;
            // Sorting by camera depth is this stub's own rule. TouchScript instead tries layers in
            // the order of the TouchManager's layer list, which can be rearranged.
            foreach (var layer in TouchLayer.all.Where(l => l != null).OrderByDescending(l => l.Depth).ToList())
            {
                var hit = layer.Hit(t.Position, exclude);
                if (hit == null) continue;
                t.Hit = hit; t.Layer = layer; t.Target = hit.Transform;
                return;
            }
        }

        // Gestures on the target and its parents that are enabled, active and willing receive the touch.
        static void Offer(TouchPoint t, Transform target, Gesture exclude)
        {
            for (var tr = target; tr != null; tr = tr.parent)
                foreach (var g in tr.GetComponents<Gesture>())
                {
                    if (g == exclude || !g.IsActive || t.gestures.Contains(g) || !Gesture.Live(g.State)) continue;
                    if (g.Delegate != null && !g.Delegate.ShouldReceiveTouch(g, t)) continue;
                    g.activeTouches.Add(t);
                    t.gestures.Add(g);
                    g.touchesBegan(new List<TouchPoint> { t });
                }
        }

        static void Dispatch(List<TouchPoint> list, TouchInput.Kind kind)
        {
            var order = new List<Gesture>();
            foreach (var t in list) foreach (var g in t.gestures) if (!order.Contains(g)) order.Add(g);
            foreach (var g in order)
            {
                if (g == null) continue;
                var mine = list.Where(t => g.activeTouches.Contains(t)).ToList();
                if (mine.Count == 0) continue;
                if (Gesture.Live(g.State))
                {
                    if (kind == TouchInput.Kind.Move) g.touchesMoved(mine);
                    else if (kind == TouchInput.Kind.End) g.touchesEnded(mine);
                    else g.touchesCancelled(mine);
                }
                if (kind == TouchInput.Kind.Move) continue;
                g.cachePositions();
                foreach (var t in mine) { g.activeTouches.Remove(t); t.gestures.Remove(g); }
            }
        }

        // Gesture.Cancel(..., returnTouches: true): the touches are hit-tested again below the gesture's object
        // and offered to the gestures found there.
        internal void ReturnTouches(Gesture from, IList<TouchPoint> list)
        {
            foreach (var t in list)
            {
                from.activeTouches.Remove(t);
                t.gestures.Remove(from);
                if (!touches.Contains(t)) continue;
                HitTest(t, from.transform);
                if (t.Target != null) Offer(t, t.Target, from);
            }
        }
    }
}

namespace TouchScript.Hit
{
    public sealed class TouchHit
    {
        public Transform Transform { get; }
        public Vector3 Point { get; }
        public TouchHit(Transform transform, Vector3 point) { Transform = transform; Point = point; }
    }
}
