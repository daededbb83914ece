/*
 * A serializable range: Min to Max times Scalar, with an AnimationCurve that can reshape the
 * input. The members differ in whether they apply the curve, clamp the input, invert the mapping,
 * or draw a random value.
 */
using System;
using UnityEngine;

[Serializable]
public class RangeCurve
{
    public float Min;
    public float Max = 1;
    public float Scalar = 1;
    public AnimationCurve Curve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    public float Random
    {
        get
        {
            // The curve reshapes a uniform random value before it is mapped into Min..Max.
            var t = Curve.Evaluate(UnityEngine.Random.value);
            return Mathf.Lerp(Min, Max, t) * Scalar;
        }
    }

    public float EvaluateWithoutCurve(float t)
    {
        // Example: Min 2, Max 6, Scalar 1 and t 0.25 give 3; Lerp clamps t to 0..1.
        return Mathf.Lerp(Min, Max, t) * Scalar;
    }

    public float Evaluate(float t)
    {
        return Mathf.Lerp(Min, Max, Curve.Evaluate(t)) * Scalar;
    }

    public float EvaluateNoLerp(float t)
    {
        return Curve.Evaluate(t) * Scalar;
    }

    public float EvaluateUnclamped(float t)
    {
        return Mathf.LerpUnclamped(Min, Max, Curve.Evaluate(t)) * Scalar;
    }

    public float EvaluateInverse(float t)
    {
        // Maps t from Min..Max onto 0..1 before the curve; when Min equals Max, the curve is read
        // at 0.
        return Curve.Evaluate(ResampleRange01(Min, Max, t)) * Scalar;
    }

    private float ResampleRange01(float minSource, float maxSource, float t)
    {
        if(maxSource == minSource)
        {
            return 0;
        }

        return (t - minSource) / (maxSource - minSource);
    }

    public bool Contains(float value)
    {
        // Both bounds are exclusive.
        return value > Min && value < Max;
    }

    public float RandomBasedAroundZero
    {
        get
        {
            var t = Curve.Evaluate(UnityEngine.Random.value);
            // Magnitude is at most half the span, with a random sign: Min 0 and Max 40 give up to
            // plus or minus 20 times Scalar.
            return (Max - Min) * t * 0.5f * ((UnityEngine.Random.value < 0.5f ? -1 : 1)) * Scalar;
        }
    }
}
