/*
 * Moves a thumb object along the segment between two anchor points and keeps a 0 to 1 value for
 * its place on that segment. Dragging puts the thumb at the closest point on the segment, stores
 * the clamped value and raises SliderValueChanged. Setting value places the thumb by linear
 * interpolation and does not raise the event.
 */
using UnityEngine;

using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using Daltevio;

public class TBSlider : MonoBehaviour 
{
  // #region Delegates
  public delegate void SliderValueChangedEvent( TBSlider slider, float value );  
  // #endregion Delegates
  
  // #region Events
  public event SliderValueChangedEvent SliderValueChanged;
  
  // #endregion Events
  
  // #region Const
  
  // #endregion Const
    
  // #region Members 
  [Header("Object that represents the slider thumb")]
  public GameObject thumb;
  
  [Header("One end of the slider, Offset local to anchor")]
  public Transform  anchorA;
  /// <summary>
  /// Offsets are in each anchor's local space, so the ends follow the anchors' moves, rotation and
  /// scale.
  /// </summary>
  public Vector3    anchorAOffset;
  
  [Header("Other end of the slider, Offset local to anchor")]
  public Transform  anchorB;
  public Vector3    anchorBOffset;
  
  /// <summary>
  /// Writing this field directly does not move the thumb; the value property does.
  /// </summary>
  public float _value = 0.5f;
  
  public float value
  {
    get { return _value; }
    set 
    {
      _value = value;
      calculatePosition();
    }
  } // method value
  
  // #endregion Members
    
  // #region Methods
  
  // #region Unity Flow
  void Awake()
  {
    // Places the thumb from the serialized value at startup.
    calculatePosition();
  }
  
  void OnPan( SimplePanGesture gesture )
  {
    // Adds the drag to the thumb's current place before projecting it back onto the segment.
    Vector3 desired                   = thumb.transform.position + gesture.WorldDeltaPosition;
    Vector3 anchorAWorld              = anchorA.TransformPoint( anchorAOffset );
    Vector3 anchorBWorld              = anchorB.TransformPoint( anchorBOffset );
    
    thumb.transform.position          = TBMath.closestPointOnLineSegment( anchorAWorld, anchorBWorld, desired, out _value );
    // Clamped to 0 to 1 before it is reported.
    _value                            = Mathf.Clamp01( _value );
    if ( SliderValueChanged != null ) 
      SliderValueChanged( this, _value );
  } // method OnPan
  
  void calculateValue()
  {
    Vector3 anchorAWorld              = anchorA.TransformPoint( anchorAOffset );
    Vector3 anchorBWorld              = anchorB.TransformPoint( anchorBOffset );
    
    // Reads the value from where the thumb sits now, without moving it.
    TBMath.closestPointOnLineSegment( anchorAWorld, anchorBWorld, thumb.transform.position, out _value );
    _value                            = Mathf.Clamp01( _value );
  }
  
  void calculatePosition()
  {
    Vector3 anchorAWorld              = anchorA.TransformPoint( anchorAOffset );
    Vector3 anchorBWorld              = anchorB.TransformPoint( anchorBOffset );
    Vector3 diff                      = anchorBWorld - anchorAWorld;
    
    // No clamping here: 0 puts the thumb at A and 1 at B. With A at (0,0,0), B at (4,0,0) and a
    // value of 0.25, the thumb goes to (1,0,0), and 1.5 would put it past B.
    thumb.transform.position          = anchorAWorld + diff * _value;
  } // method calculatePosition
  
  void OnDrawGizmos()
  {
    // The editor line is skipped until both anchors are set.
    if ( anchorA != null && anchorB != null )
    {
      Vector3 anchorAWorld              = anchorA.TransformPoint( anchorAOffset );
      Vector3 anchorBWorld              = anchorB.TransformPoint( anchorBOffset );
      Gizmos.color                      = Color.white;
      Gizmos.DrawLine( anchorAWorld, anchorBWorld );
    }
  } // method OnDrawGizmos
  // #endregion Unity Flow
  
  // #endregion Methods    
} // class TBSlider
