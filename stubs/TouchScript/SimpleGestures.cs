// Stand-in for TouchScript's simple transform gestures (SimplePan/Scale/RotateGesture, older API): only what src/ calls. Thresholds in cm.
using System;
using System.Collections.Generic;
using TouchScript.Gestures.TransformGestures;
using TouchScript.Layers;
using UnityEngine;

namespace TouchScript.Gestures.TransformGestures
{
    /// <summary>Continuous gesture projecting its touches' centre onto the plane through the object (facing the camera).</summary>
    public abstract class Transform2DGestureBase : Gesture
    {
        TouchLayer projectionLayer;

        public Vector3 WorldTransformCenter { get; protected set; }
        public Vector3 PreviousWorldTransformCenter { get; protected set; }

        internal abstract string Message { get; }
        internal virtual int MinTouches => 1;
        protected virtual void raiseStarted() { }
        protected virtual void raiseChanged() { }
        protected virtual void raiseCompleted() { }

        protected Vector3 Project(Vector2 screenPosition)
        {
            // The projection plane is always the one through the object with normal
            // Vector3.forward, and rotation always uses that axis. TouchScript's transform
            // gestures let the projection type and normal be chosen.
            var plane = new Plane(Vector3.forward, transform.position);
            return projectionLayer != null ? projectionLayer.ProjectTo(screenPosition, plane) : new Vector3(screenPosition.x, screenPosition.y, transform.position.z);
        }

        // Takes the centres from the touches and reports Began (first time) or Changed.
        protected void Report(Vector2 screen, Vector2 previous)
        {
            WorldTransformCenter = Project(screen);
            PreviousWorldTransformCenter = Project(previous);
            setState(State == GestureState.Possible ? GestureState.Began : GestureState.Changed);
        }

        internal override void touchesBegan(IList<TouchPoint> touches)
        {
            if (activeTouches.Count == touches.Count || projectionLayer == null) projectionLayer = touches[0].Layer;
        }

        internal override void touchesEnded(IList<TouchPoint> touches)
        {
            var left = activeTouches.Count - touches.Count;
            if (left < MinTouches && (State == GestureState.Began || State == GestureState.Changed)) setState(GestureState.Ended);
            else if (left == 0 && State == GestureState.Possible) setState(GestureState.Failed);
        }

        protected override void onBegan() { raiseStarted(); send(Message + "Start"); }
        protected override void onChanged() { raiseChanged(); send(Message); }
        protected override void onRecognized() { raiseCompleted(); send(Message + "Complete"); }
        protected override void onCancelled() { if (PreviousState != GestureState.Possible) onRecognized(); }
    }
}

namespace TouchScript.Gestures.Simple
{
    public class SimplePanGesture : Transform2DGestureBase
    {
        [SerializeField] float movementThreshold = 0.5f;
        Vector2 movedBy;
        bool moving;

        public float MovementThreshold { get => movementThreshold; set => movementThreshold = value; }
        public Vector3 WorldDeltaPosition { get; private set; }
        public Vector3 LocalDeltaPosition { get; private set; }
        public event EventHandler<EventArgs> PanStarted, Panned, PanCompleted;

        internal override string Message => "OnPan";
        protected override void raiseStarted() => PanStarted?.Invoke(this, EventArgs.Empty);
        protected override void raiseChanged() => Panned?.Invoke(this, EventArgs.Empty);
        protected override void raiseCompleted() => PanCompleted?.Invoke(this, EventArgs.Empty);

        internal override void touchesBegan(IList<TouchPoint> touches)
        {
            base.touchesBegan(touches);
            if (activeTouches.Count == touches.Count) { movedBy = Vector2.zero; moving = false; }
        }

        internal override void touchesMoved(IList<TouchPoint> touches)
        {
            Vector2 screen = ScreenPosition, previous = PreviousScreenPosition;
            if (!moving)
            {
                movedBy += screen - previous;
                if (movedBy.magnitude < MovementThreshold * Dpcm) return;
                moving = true;
            }
            var world = Project(screen);
            var was = Project(previous);
            WorldDeltaPosition = world - was;
            var parent = transform.parent;
            LocalDeltaPosition = parent == null ? WorldDeltaPosition : parent.InverseTransformPoint(world) - parent.InverseTransformPoint(was);
            Report(screen, previous);
        }
    }

    public class SimpleScaleGesture : Transform2DGestureBase
    {
        [SerializeField] float scalingThreshold = 0.5f;
        float accumulated;
        bool scaling;

        public float ScalingThreshold { get => scalingThreshold; set => scalingThreshold = value; }
        public float LocalDeltaScale { get; private set; } = 1f;
        public event EventHandler<EventArgs> Scaled;

        internal override string Message => "OnScale";
        internal override int MinTouches => 2;
        protected override void raiseChanged() => Scaled?.Invoke(this, EventArgs.Empty);

        internal override void touchesBegan(IList<TouchPoint> touches)
        {
            base.touchesBegan(touches);
            if (State == GestureState.Possible) { accumulated = 0; scaling = false; }
        }

        internal override void touchesMoved(IList<TouchPoint> touches)
        {
            if (activeTouches.Count < 2) return;
            TouchPoint a = activeTouches[0], b = activeTouches[1];
            float now = (a.Position - b.Position).magnitude, before = (a.PreviousPosition - b.PreviousPosition).magnitude;
            if (!scaling)
            {
                accumulated += now - before;
                if (Mathf.Abs(accumulated) < ScalingThreshold * Dpcm) return;
                scaling = true;
            }
            LocalDeltaScale = before > 0 ? now / before : 1f;
            Report(ScreenPosition, PreviousScreenPosition);
        }
    }

    public class SimpleRotateGesture : Transform2DGestureBase
    {
        [SerializeField] float rotationThreshold = 3f;
        float accumulated;
        bool rotating;

        public float RotationThreshold { get => rotationThreshold; set => rotationThreshold = value; }
        /// <summary>Degrees, counter-clockwise on screen positive, about RotationAxis.</summary>
        public float DeltaRotation { get; private set; }
        public Vector3 RotationAxis => Vector3.forward;
        public event EventHandler<EventArgs> Rotated;

        internal override string Message => "OnRotate";
        internal override int MinTouches => 2;
        protected override void raiseChanged() => Rotated?.Invoke(this, EventArgs.Empty);

        internal override void touchesBegan(IList<TouchPoint> touches)
        {
            base.touchesBegan(touches);
            if (State == GestureState.Possible) { accumulated = 0; rotating = false; }
        }

        internal override void touchesMoved(IList<TouchPoint> touches)
        {
            if (activeTouches.Count < 2) return;
            TouchPoint a = activeTouches[0], b = activeTouches[1];
            Vector2 now = b.Position - a.Position, before = b.PreviousPosition - a.PreviousPosition;
            var delta = Mathf.DeltaAngle(Mathf.Atan2(before.y, before.x) * Mathf.Rad2Deg, Mathf.Atan2(now.y, now.x) * Mathf.Rad2Deg);
            if (!rotating)
            {
                accumulated += delta;
                if (Mathf.Abs(accumulated) < RotationThreshold) return;
                rotating = true;
            }
            DeltaRotation = delta;
            Report(ScreenPosition, PreviousScreenPosition);
        }
    }
}

namespace TouchScript.Utils.Attributes
{
    /// <summary>Inspector-only attribute of the plug-in; here so the namespace src imports exists.</summary>
    public sealed class ToggleLeftAttribute : PropertyAttribute { }
}
