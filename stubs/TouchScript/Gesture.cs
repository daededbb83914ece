// Stand-in for TouchScript's Gesture and IGestureDelegate (TouchScript.Gestures, older API): only what src/ calls, plus the recognition rules.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TouchScript.Gestures
{
    /// <summary>
    /// Gestures register in a shared list while enabled and move between states through setState,
    /// which applies the blocking rules. A move from Possible to Began or Recognized is held back
    /// as a delayed state while the gesture's required-to-fail gesture has begun or still holds
    /// touches. It fails if another gesture sharing a touch has already begun and each may prevent
    /// the other, as friendly pairs or the delegate decide, and it also fails if the delegate
    /// refuses to begin. Once a gesture begins, it fails or cancels the live sharers it can
    /// prevent. On reaching a final state, the gesture is queued on TouchManager for reset, and any
    /// gestures waiting on it are released: they fail if it was recognized, otherwise they take
    /// their held state.
    /// </summary>
    public interface IGestureDelegate
    {
        bool ShouldReceiveTouch(Gesture gesture, ITouch touch);
        bool ShouldBegin(Gesture gesture);
        bool ShouldRecognizeSimultaneously(Gesture first, Gesture second);
    }

    public abstract class Gesture : MonoBehaviour
    {
        public enum GestureState { Possible, Began, Changed, Ended, Cancelled, Failed, Recognized = Ended }

        internal static readonly List<Gesture> all = new List<Gesture>();
        internal readonly List<TouchPoint> activeTouches = new List<TouchPoint>();

        [SerializeField] bool useSendMessage;
        [SerializeField] bool sendStateChangeMessages;
        [SerializeField] GameObject sendMessageTarget;
        [SerializeField] Gesture requireGestureToFail;
        [SerializeField] List<Gesture> friendlyGestures = new List<Gesture>();

        GestureState? delayedState;
        Vector2 cachedPosition, cachedPreviousPosition;

        public bool UseSendMessage { get => useSendMessage; set => useSendMessage = value; }
        /// <summary>Also send OnGestureStateChange on every state change (with UseSendMessage).</summary>
        public bool SendStateChangeMessages { get => sendStateChangeMessages; set => sendStateChangeMessages = value; }
        public GameObject SendMessageTarget { get => sendMessageTarget != null ? sendMessageTarget : gameObject; set => sendMessageTarget = value; }
        public Gesture RequireGestureToFail { get => requireGestureToFail; set => requireGestureToFail = value; }
        public IGestureDelegate Delegate { get; set; }
        public GestureState State { get; private set; }
        public GestureState PreviousState { get; private set; }

        /// <summary>Centre of the gesture's touches (the last one while it has none).</summary>
        public Vector2 ScreenPosition => activeTouches.Count == 0 ? cachedPosition : (cachedPosition = Centre(false));
        public Vector2 PreviousScreenPosition => activeTouches.Count == 0 ? cachedPreviousPosition : (cachedPreviousPosition = Centre(true));

        Vector2 Centre(bool previous)
        {
            var sum = Vector2.zero;
            foreach (var t in activeTouches) sum += previous ? t.PreviousPosition : t.Position;
            return sum / activeTouches.Count;
        }

        internal void cachePositions() { _ = ScreenPosition; _ = PreviousScreenPosition; }
        internal bool IsActive => this != null && enabled && gameObject.activeInHierarchy;
        internal static bool Live(GestureState s) => s == GestureState.Possible || s == GestureState.Began || s == GestureState.Changed;
        protected static float Dpcm => TouchManager.Dpcm;

        public void AddFriendlyGesture(Gesture gesture)
        {
            if (gesture == null || gesture == this) return;
            if (!friendlyGestures.Contains(gesture)) friendlyGestures.Add(gesture);
            if (!gesture.friendlyGestures.Contains(this)) gesture.friendlyGestures.Add(this);
        }

        internal bool IsFriendly(Gesture gesture) => friendlyGestures.Contains(gesture);

        internal virtual bool CanPreventGesture(Gesture gesture) =>
            Delegate == null ? !gesture.IsFriendly(this) : !Delegate.ShouldRecognizeSimultaneously(this, gesture);

        internal virtual bool CanBePreventedByGesture(Gesture gesture) =>
            Delegate == null ? !IsFriendly(gesture) : !Delegate.ShouldRecognizeSimultaneously(this, gesture);

        public void Cancel() => Cancel(false, false);

        /// <summary>cancelTouches ends the touches for everyone; returnTouches offers them to what lies under this object.</summary>
        public void Cancel(bool cancelTouches, bool returnTouches)
        {
            if (!Live(State)) return;
            var touches = activeTouches.ToList();
            setState(GestureState.Cancelled);
            if (returnTouches) TouchManager.Instance.ReturnTouches(this, touches);
            if (cancelTouches) foreach (var t in touches) TouchInput.Cancel(t.Id);
        }

        // Other gestures holding any of this gesture's touches.
        List<Gesture> Sharers() => activeTouches.SelectMany(t => t.gestures).Where(g => g != this && g != null).Distinct().ToList();

        protected bool setState(GestureState value)
        {
            if (value == State && value != GestureState.Changed) return false;
            if (State == GestureState.Possible && (value == GestureState.Began || value == GestureState.Recognized))
            {
                var req = requireGestureToFail;
                if (req != null && req != this && req.IsActive &&
                    (req.State == GestureState.Began || req.State == GestureState.Changed || (req.State == GestureState.Possible && req.activeTouches.Count > 0)))
                {
                    delayedState = value;
                    return false;
                }
                foreach (var other in Sharers())
                    if ((other.State == GestureState.Began || other.State == GestureState.Changed) && other.CanPreventGesture(this) && CanBePreventedByGesture(other))
                    {
                        setState(GestureState.Failed);
                        return false;
                    }
                if (Delegate != null && !Delegate.ShouldBegin(this))
                {
                    if (State == GestureState.Possible) setState(GestureState.Failed);
                    return false;
                }
                if (State != GestureState.Possible) return false;
            }

            PreviousState = State;
            State = value;
            if (PreviousState == GestureState.Possible && (value == GestureState.Began || value == GestureState.Recognized))
                foreach (var other in Sharers())
                    if (Live(other.State) && CanPreventGesture(other) && other.CanBePreventedByGesture(this))
                        other.setState(other.State == GestureState.Possible ? GestureState.Failed : GestureState.Cancelled);

            switch (value)
            {
                case GestureState.Began: onBegan(); break;
                case GestureState.Changed: onChanged(); break;
                case GestureState.Recognized: onRecognized(); break;
                case GestureState.Failed: onFailed(); break;
                case GestureState.Cancelled: onCancelled(); break;
            }
            if (sendStateChangeMessages) send("OnGestureStateChange");

            if (!Live(value))
            {
                TouchManager.toReset.Add(this);
                foreach (var g in all.ToList())
                {
                    if (g.requireGestureToFail != this || g.delayedState == null) continue;
                    var wanted = g.delayedState.Value;
                    g.delayedState = null;
                    g.setState(value == GestureState.Recognized ? GestureState.Failed : wanted);
                }
            }
            return true;
        }

        protected void send(string message)
        {
            if (!useSendMessage) return;
            var target = SendMessageTarget;
            if (target != null) target.SendMessage(message, this, SendMessageOptions.DontRequireReceiver);
        }

        internal void resetGesture()
        {
            foreach (var t in activeTouches) t.gestures.Remove(this);
            activeTouches.Clear();
            delayedState = null;
            if (State != GestureState.Possible) { PreviousState = State; State = GestureState.Possible; }
            reset();
        }

        protected virtual void OnEnable() { if (!all.Contains(this)) all.Add(this); }

        protected virtual void OnDisable()
        {
            all.Remove(this);
            if (State == GestureState.Began || State == GestureState.Changed) setState(GestureState.Cancelled);
            else if (State == GestureState.Possible && activeTouches.Count > 0) setState(GestureState.Failed);
            resetGesture();
        }

        internal virtual void touchesBegan(IList<TouchPoint> touches) { }
        internal virtual void touchesMoved(IList<TouchPoint> touches) { }
        internal virtual void touchesEnded(IList<TouchPoint> touches) { }
        internal virtual void touchesCancelled(IList<TouchPoint> touches)
        {
            if (AllEnding(touches)) setState(State == GestureState.Possible ? GestureState.Failed : GestureState.Cancelled);
        }
        internal virtual void frameUpdate() { }
        internal bool Waiting => delayedState != null;
        internal bool AllEnding(IList<TouchPoint> touches) => activeTouches.Count <= touches.Count;

        protected virtual void reset() { }
        protected virtual void onBegan() { }
        protected virtual void onChanged() { }
        protected virtual void onRecognized() { }
        protected virtual void onFailed() { }
        protected virtual void onCancelled() { }
    }
}
