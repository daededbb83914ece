// Stand-in for TouchScript's Tap, Press, Release, LongPress and Flick gestures (TouchScript.Gestures, older API). Distances are in cm.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TouchScript.Gestures
{
    /// <summary>Stand-in only: what Tap and LongPress share, the finger's start and failing once it strays past DistanceLimit.</summary>
    public abstract class HeldGesture : Gesture
    {
        protected float startTime;
        protected Vector2 startPosition;
        public abstract float DistanceLimit { get; set; }

        internal override void touchesBegan(IList<TouchPoint> touches)
        {
            if (activeTouches.Count > touches.Count) return;
            startTime = Time.time;
            startPosition = ScreenPosition;
        }

        internal override void touchesMoved(IList<TouchPoint> touches)
        {
            if ((ScreenPosition - startPosition).magnitude > DistanceLimit * Dpcm) setState(GestureState.Failed);
        }
    }

    public class TapGesture : HeldGesture
    {
        [SerializeField] float timeLimit = float.PositiveInfinity;
        [SerializeField] float distanceLimit = 1f;
        [SerializeField] int numberOfTapsRequired = 1;
        int tapsDone;

        public float TimeLimit { get => timeLimit; set => timeLimit = value; }
        public override float DistanceLimit { get => distanceLimit; set => distanceLimit = value; }
        /// <summary>Taps in a row, each near the first and all within TimeLimit of the first (a double tap: 2).</summary>
        public int NumberOfTapsRequired { get => numberOfTapsRequired; set => numberOfTapsRequired = value; }
        public event EventHandler<EventArgs> Tapped;

        internal override void touchesBegan(IList<TouchPoint> touches)
        {
            if (tapsDone == 0) base.touchesBegan(touches);
            else if (activeTouches.Count == touches.Count) touchesMoved(touches);
        }

        internal override void touchesEnded(IList<TouchPoint> touches)
        {
            if (!AllEnding(touches)) return;
            if (Time.time - startTime > TimeLimit) setState(GestureState.Failed);
            else if (++tapsDone >= NumberOfTapsRequired) setState(GestureState.Recognized);
        }

        // Waiting for the next tap: it fails once the time is up.
        internal override void frameUpdate()
        {
            if (tapsDone > 0 && activeTouches.Count == 0 && Time.time - startTime > TimeLimit) setState(GestureState.Failed);
        }

        protected override void reset() { tapsDone = 0; }

        protected override void onRecognized()
        {
            Tapped?.Invoke(this, EventArgs.Empty);
            send("OnTap");
        }
    }

    public class PressGesture : Gesture
    {
        public event EventHandler<EventArgs> Pressed;

        internal override void touchesBegan(IList<TouchPoint> touches)
        {
            if (activeTouches.Count == touches.Count) setState(GestureState.Recognized);
        }

        internal override bool CanPreventGesture(Gesture gesture) => Delegate != null && !Delegate.ShouldRecognizeSimultaneously(this, gesture);
        internal override bool CanBePreventedByGesture(Gesture gesture) => Delegate != null && !Delegate.ShouldRecognizeSimultaneously(this, gesture);

        protected override void onRecognized()
        {
            Pressed?.Invoke(this, EventArgs.Empty);
            send("OnPress");
        }
    }

    public class ReleaseGesture : Gesture
    {
        public event EventHandler<EventArgs> Released;

        internal override void touchesEnded(IList<TouchPoint> touches)
        {
            if (AllEnding(touches)) setState(GestureState.Recognized);
        }

        internal override bool CanPreventGesture(Gesture gesture) => Delegate != null && !Delegate.ShouldRecognizeSimultaneously(this, gesture);
        internal override bool CanBePreventedByGesture(Gesture gesture) => Delegate != null && !Delegate.ShouldRecognizeSimultaneously(this, gesture);

        protected override void onRecognized()
        {
            Released?.Invoke(this, EventArgs.Empty);
            send("OnRelease");
        }
    }

    public class LongPressGesture : HeldGesture
    {
        [SerializeField] float timeToPress = 1f;
        [SerializeField] float distanceLimit = float.PositiveInfinity;

        public float TimeToPress { get => timeToPress; set => timeToPress = value; }
        public override float DistanceLimit { get => distanceLimit; set => distanceLimit = value; }
        public event EventHandler<EventArgs> LongPressed;

        internal override void touchesEnded(IList<TouchPoint> touches)
        {
            if (AllEnding(touches)) setState(GestureState.Failed);
        }

        internal override void frameUpdate()
        {
            if (State == GestureState.Possible && activeTouches.Count > 0 && !Waiting && Time.time - startTime >= TimeToPress)
                setState(GestureState.Recognized);
        }

        protected override void onRecognized()
        {
            LongPressed?.Invoke(this, EventArgs.Empty);
            send("OnLongPress");
        }
    }

    /// <summary>
    /// This stub has no Direction setting, so a flick counts in any direction, unlike TouchScript's
    /// FlickGesture, whose direction can be limited to horizontal or vertical.
    /// </summary>
    public class FlickGesture : Gesture
    {
        [SerializeField] float flickTime = 0.1f;
        [SerializeField] float minDistance = 1f;
        [SerializeField] float movementThreshold = 0.5f;
        readonly List<KeyValuePair<float, Vector2>> track = new List<KeyValuePair<float, Vector2>>();
        Vector2 movedBy;
        bool moving;

        public float FlickTime { get => flickTime; set => flickTime = value; }
        public float MinDistance { get => minDistance; set => minDistance = value; }
        public float MovementThreshold { get => movementThreshold; set => movementThreshold = value; }
        public Vector2 ScreenFlickVector { get; private set; }
        public float ScreenFlickTime { get; private set; }
        public event EventHandler<EventArgs> Flicked;

        internal override void touchesBegan(IList<TouchPoint> touches)
        {
            if (activeTouches.Count == touches.Count) { track.Clear(); movedBy = Vector2.zero; moving = false; }
            track.Add(new KeyValuePair<float, Vector2>(Time.time, ScreenPosition));
        }

        internal override void touchesMoved(IList<TouchPoint> touches)
        {
            movedBy += ScreenPosition - PreviousScreenPosition;
            if (movedBy.magnitude >= MovementThreshold * Dpcm) moving = true;
            track.Add(new KeyValuePair<float, Vector2>(Time.time, ScreenPosition));
        }

        // The flick is the movement over the last FlickTime seconds before release.
        internal override void touchesEnded(IList<TouchPoint> touches)
        {
            if (!AllEnding(touches)) return;
            if (!moving) { setState(GestureState.Failed); return; }
            var now = Time.time;
            var from = track[0];
            foreach (var p in track) if (p.Key <= now - FlickTime) from = p;
            ScreenFlickVector = ScreenPosition - from.Value;
            ScreenFlickTime = now - from.Key;
            setState(ScreenFlickVector.magnitude < MinDistance * Dpcm ? GestureState.Failed : GestureState.Recognized);
        }

        protected override void onRecognized()
        {
            Flicked?.Invoke(this, EventArgs.Empty);
            send("OnFlick");
        }
    }
}
