/*
 * Resizes a pillar along local Y and Z by taps or vertical pans, keeping the original X scale and
 * clamping to MinScale..MaxScale. A tap multiplies the height by 1 + PercentageGrowthPerTap. A pan
 * waits until the touch has moved at least MinWorldDeltaPan vertically since the last applied
 * step, scales by that distance and then moves the reference point.
 */
using TouchScript.Gestures.Simple;
using UnityEngine;

public class FoundationPillar : MonoBehaviour
{
  public float MinScale;
  public float MaxScale;
  public float PercentageGrowthPerTap = 0.25f;

  [Header("Min delta pan to trigger scale change")]
  public float MinWorldDeltaPan = 0.3f;

  public float PercentageGrowthPerDeltaPan = 0.2f;

  private Vector3 startGesturePos;
  private Vector3 origScale;


  public void Awake()
  {
    origScale = transform.localScale;
  }

  public void OnTap()
  {
    float y0 = transform.localScale.y;
    // Example: 1.0 × (1 + 0.25) = 1.25, then clamped.
    float y1 = y0 * (1f + PercentageGrowthPerTap);
    y1 = Mathf.Clamp(y1, MinScale, MaxScale);
     
    transform.localScale = new Vector3(origScale.x, y1, y1);
  }


  public void OnPanStart(SimplePanGesture gesture)
  {
    startGesturePos = gesture.WorldTransformCenter;
  }

  public void OnPan(SimplePanGesture gesture)
  {
    Vector3 v = gesture.WorldTransformCenter - startGesturePos;
    float   s = v.y;
    float directionSign = Mathf.Sign(s);
    // Below the threshold the reference point is kept, so small movements add up until they cross
    // it.
    if (Mathf.Abs(s) < Mathf.Abs(MinWorldDeltaPan)) return;
    float delta = Mathf.Abs(s);
    startGesturePos = gesture.WorldTransformCenter;
    float y0 = transform.localScale.y;
    // The sign is negated, so dragging down grows the pillar and dragging up shrinks it. Example:
    // s = -0.5 gives 1 + 0.2 × 0.5 × (-1) × (-1) = 1.1. A large upward drag can make the factor
    // negative, and the clamp then pins the pillar at MinScale.
    float y1 = y0 * (1f + PercentageGrowthPerDeltaPan * delta * directionSign * -1f );
    y1 = Mathf.Clamp(y1, MinScale, MaxScale);
    
    transform.localScale = new Vector3(origScale.x, y1, y1);
  }

  
}
