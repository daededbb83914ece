/*
 * Moves a thumb along the segment between two offset anchor points, where 0 is the A end and 1 is
 * the B end. Tap and pan gesture messages write _value. A pan past either end is turned into a
 * small rubber-band overshoot, and on release the mean per-update pan delta becomes a fling
 * velocity. Update then applies that velocity with damping and pulls an out-of-range value back to
 * the nearest end. A trailing _smoothValue eases toward _value each frame; it places the thumb and
 * is the value reported through SliderValueChanged.
 */
using UnityEngine;
using System.Collections.Generic;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using TouchScript.Gestures.TransformGestures;

public class TBSmoothSlider : MonoBehaviour
{
    [Header("Object that represents the slider thumb")]
    public GameObject thumb;

    [Header("One end of the slider, Offset local to anchor")]
    public Transform anchorA;
    public Vector3 anchorAOffset;

    [Header("Other end of the slider, Offset local to anchor")]
    public Transform anchorB;
    public Vector3 anchorBOffset;

    /// <summary>
    /// The fling velocity is multiplied by this every animated frame, so a value below 1 makes it
    /// decay.
    /// </summary>
    public float Damping = 0.755f;
    public float RubberBandStiffness = 0.025f;
    public float RubberBandDistance  = 0.26f;
    /// <summary>
    /// Lerp factor per frame that pulls a value outside 0..1 back to the nearest end.
    /// </summary>
    public float RubberBandUpdate = .35f;
    public float RubberBandDamping = 0.7f;
    /// <summary>
    /// Smooth time given to Mathf.SmoothDamp when easing the displayed value.
    /// </summary>
    public float SmoothAmount = 0.2f;

    /// <summary>
    /// Displayed value that trails _value; it positions the thumb and is passed to the change
    /// event.
    /// </summary>
    private float _smoothValue;
    /// <summary>
    /// Pan value from the previous gesture update, used to form per-update deltas.
    /// </summary>
    private float _lastValue;

    /// <summary>
    /// When true, Update applies the velocity and the rubber-band return. It is cleared while a pan
    /// is held and once the displayed value settles.
    /// </summary>
    private bool  _animatePosition = true;
    private float _velocity;
    private float _currVel;

    private List <float> _velocitySamples;
    public  delegate void SliderValueChangedEvent(TBSmoothSlider slider, float value);
    public  event SliderValueChangedEvent SliderValueChanged;

    public  Camera GUICamera;
    /// <summary>
    /// Normally 0..1, but it can briefly lie outside that range during rubber-banding.
    /// </summary>
    public  float _value = 0.5f;
    public float value
    {
        get { return _value; }
        // Snaps the thumb at once; JumpToPosition also sets the displayed value, so no eased
        // motion follows the change.
        set
        {
            _value = value;
            JumpToPosition();
        }
    }

    private void Awake()
    {
        JumpToPosition();
        if (GUICamera == null)
        {
            Debug.LogError("GUICamera not set", gameObject);
        }
    }

    private void JumpToPosition()
    {
        var aOffset = anchorA.TransformPoint(anchorAOffset);
        var bOffset = anchorB.TransformPoint(anchorBOffset);
        var span = bOffset - aOffset;

        // Interpolates the world point between the anchors and keeps the thumb's own z.
        var p = aOffset + span * _value;
        p.z = thumb.transform.position.z;
        thumb.transform.position = p;
        _smoothValue = _value;
    }

    /// <summary>
    /// When a pan ends or is cancelled, control passes to Update with the averaged velocity.
    /// </summary>
    private void OnGestureStateChange(SimplePanGesture gesture)
    {
        if (gesture.State == TouchScript.Gestures.Gesture.GestureState.Ended || gesture.State == TouchScript.Gestures.Gesture.GestureState.Cancelled)
        {
            _animatePosition = true;
            _velocity = GetAggregateVelocity();
        }
    }

    private void OnTap(TapGesture gesture)
    {
        var aOffset = anchorA.TransformPoint(anchorAOffset);
        var bOffset = anchorB.TransformPoint(anchorBOffset);

        // Projects on the x axis only. For example, with A.x = -2, B.x = 2 and a tap at x = 1: (-2
        // - 1) / (-2 - 2) = 0.75. The result is clamped, so a tap never overshoots.
        float val = (aOffset.x - GUICamera.ScreenToWorldPoint(gesture.ScreenPosition).x) / (aOffset.x - bOffset.x);
        _value = Mathf.Clamp01(val);

        _animatePosition = true;
    }


    private void OnPan(SimplePanGesture gesture)
    {
        var aOffset = anchorA.TransformPoint(anchorAOffset);
        var bOffset = anchorB.TransformPoint(anchorBOffset);

        float val    = (aOffset.x - gesture.WorldTransformCenter.x) / (aOffset.x - bOffset.x);
        // A value outside roughly 0..1 means the finger is past an end, so the rubber-band mapping
        // is applied.
        var dcOffset = val < 0.00001f || val > 0.99999f;

        if (dcOffset)
        {
            var neg = val < 0.5f;

            float rbVal;

            // Overshoot distance past the nearer end, always positive.
            rbVal = neg ? -val : val - 1f;
            // Grows toward RubberBandDistance as the overshoot grows. For an overshoot of 1 with
            // stiffness 0.025: (1 - 1 / 1.025) × 0.26 ≈ 0.0063, so the value becomes about 1.0063.
            rbVal = (1f - 1f / (1f + rbVal * RubberBandStiffness)) * RubberBandDistance;

            if (neg)
            {
                val = 0 - rbVal;
            }
            else
            {
                val = 1f + rbVal;
            }
        }

        _value = val;

        // get velocity
        if (gesture.State == TouchScript.Gestures.Gesture.GestureState.Began)
        {
            // Each new pan discards the earlier samples and stops the animation while the finger
            // holds the thumb.
            _velocitySamples = new List<float>();
            _animatePosition = false;

        }
        else if (gesture.State == TouchScript.Gestures.Gesture.GestureState.Changed)
        {
            // One sample per Changed update. Samples are not scaled by time, so the velocity is in
            // value units per update.
            SetAggregateVelocity(val - _lastValue);
        }
        _lastValue = val;
    }

    private void SetAggregateVelocity(float data)
    {
        _velocitySamples.Add(data);
    }

    /// <summary>
    /// Arithmetic mean of the samples, 0 when there are none. For example, samples 0.02 and 0.04
    /// give 0.03.
    /// </summary>
    public float GetAggregateVelocity()
    {
        float val = 0;
        int   length = _velocitySamples.Count;

        if (length == 0)
        {
            return 0;
        }

        for (int i = 0; i < length; i++)
        {
            val += _velocitySamples[i];
        }
        return val / length;
    }

    public void Update()
    {
        if (_animatePosition)
        {
            // position update the slider.
            if (_value < 0)
            {
                // For example, with _value = -0.1 and a factor of 0.35, this gives -0.065. The
                // velocity is also cut, so the fling cannot push further past the end.
                _value = Mathf.Lerp(_value, 0, RubberBandUpdate);
                _velocity *= RubberBandDamping;
            }
            else if (_value > 1)
            {
                _value = Mathf.Lerp(_value, 1, RubberBandUpdate);
                _velocity *= RubberBandDamping;
            }

            _value   += _velocity;
            _velocity *= Damping;
        }

        // fire event for value changes.
        if (Mathf.Abs(_smoothValue - _value) > 0.001f)
        {
            if (SliderValueChanged != null)
            {
                SliderValueChanged(this, _smoothValue);
            }
        }
        else
        {
            _animatePosition = false;
        }

        // update smooth value for visual
        _smoothValue =  Mathf.SmoothDamp(_smoothValue, _value, ref _currVel, SmoothAmount);

        var thumbA = anchorA.TransformPoint(anchorAOffset);
        var thumbB = anchorB.TransformPoint(anchorBOffset);
        var thumbPos = thumbA + (thumbB - thumbA) * _smoothValue;
        thumbPos.z = thumb.transform.position.z;
        thumb.transform.position = thumbPos;
    }
    
    private void OnDrawGizmos()
    {
        // Draws the slider track in the editor only when both anchors are assigned.
        if (anchorA != null && anchorB != null)
        {
            var aOffset = anchorA.TransformPoint(anchorAOffset);
            var bOffset = anchorB.TransformPoint(anchorBOffset);
            Gizmos.color = Color.white;
            Gizmos.DrawLine(aOffset, bOffset);
        }
    }
}
