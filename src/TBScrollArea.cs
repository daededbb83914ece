/*
 * Scrolls a content transform inside a view rectangle in response to TouchScript press, release
 * and pan gestures, with inertia, rubber-band bounce and snapping to points. The pan handlers move
 * the content directly and record each frame's applied movement in _velocity. While dragging,
 * Update folds that movement into the momentum held in _actualVelocity. After release, Update
 * moves the content by that momentum, decays it, clamps it to the bounce margin and springs it
 * back inside the view. When momentum drops below applyInertiaThreshold and snap points exist, the
 * content is tweened so the nearest point sits on snapCenter, and the index events fire.
 */
using System.Collections.Generic;

using UnityEngine;
using DG.Tweening;

using TouchScript.Gestures;
using TouchScript.Gestures.Simple;

public class TBScrollArea : MonoBehaviour 
{
  // #region Delegates
  public delegate void OnIndexChangedEvent( int index );
  // #endregion Delegates
  
  // #region Events
  public event OnIndexChangedEvent OnIndexChanged;
  public delegate void OnIndexChangedGlobalEvent( int index );
  /// <summary>
  /// Static, so one listener hears index changes from every scroll area; snapToIndex raises it
  /// together with OnIndexChanged.
  /// </summary>
  public static event OnIndexChangedGlobalEvent OnIndexChangedGlobal;
  // #endregion Events
  
  // #region Const
  
  // #endregion Const
    
  // #region Members 
  Vector3 _velocity = Vector3.zero;
  /// <summary>
  /// Momentum used after release; while dragging it builds from each frame's pan movement times
  /// accelerateFactor, and constrainBounds zeroes any axis that hits the hard limit.
  /// </summary>
  Vector3 _actualVelocity = Vector3.zero;
  /// <summary>
  /// Pan movement collected during the first flickMaximumDuration seconds after a press, scaled by
  /// flickAccelerateFactor and added once to _actualVelocity if the drag ends inside that window.
  /// </summary>
  Vector3 _flickVelocity = Vector3.zero;
  
  [Header("Scroll up/down and left/right")]
  public bool horizontalScroll = true;
  public bool verticalScroll = true;
  
  [Header("The transform of content, will use self if null")]
  public Transform content;
  
  /// <summary>
  /// viewBounds is compared with content.localPosition, so it is in the content's parent space;
  /// bounds is offset by localPosition, so it is in content space.
  /// </summary>
  [Header("The bounds of the viewable area")]
  public Rect viewBounds;
  /// <summary>
  /// Depth of the band past each view edge that the content may be dragged into; addToLocalPosition
  /// slows the drag across it and constrainBounds clamps at its far end. Zero on an axis turns off
  /// the slowdown on that axis.
  /// </summary>
  [Header("How far to bounce past bounds")]
  public Vector2 viewBoundsBounceBy;
  [Header("The bounds of the content")]
  public Rect bounds;

  public bool snapToDirection;
  
  /// <summary>
  /// elasticityStiffness scales the overshoot into the spring step in bounce, bounciness scales how
  /// much of that spring feeds back into momentum, and dampenVelocityOnBounce is the per-second
  /// fraction of momentum removed while outside the view.
  /// </summary>
  [Header("Physical Properties")]
  [Range( 0.0f, 10.0f )]
  public float elasticityStiffness = 0.85f;
  
  [Range( 0.0f, 10.0f )]
  public float bounciness = 0.25f;
  
  [Range( 0.0f, 5.0f )]
  public float dampenVelocityOnBounce = 0.95f;
  
  /// <summary>
  /// Per-second fraction of momentum removed while coasting; its product with the frame time is
  /// clamped to 1.
  /// </summary>
  [Range( 0.0f, 8.0f )]
  public float inverseInertia = 0.5f;
  
  /// <summary>
  /// Compared with the magnitude of _actualVelocity, both sides squared: above it the content
  /// coasts, below it snapping may start.
  /// </summary>
  [Range( 0.0f, 100.0f )]
  public float applyInertiaThreshold = 0.005f;
  public float accelerateFactor = 1.0f;
  
  public float flickMaximumDuration = 0.3f;
  public float flickAccelerateFactor = 1.0f;
  
  [Header("Snappable regions, snapCenter is center of view bounds most likely")]
  public Vector2 snapCenter = Vector2.zero;
  /// <summary>
  /// Divides the tween distance to give the snap duration in seconds.
  /// </summary>
  public float snapSpeedRate = 100;
  /// <summary>
  /// Update only starts a snap once this many seconds have passed since the last press.
  /// </summary>
  public float snapMinimumDelay = 0.5f;
  public List<Vector2> snapIndices = new List<Vector2>();
  
  bool _dragging;
  /// <summary>
  /// Starts at -1 so the first snap always raises the index events.
  /// </summary>
  protected int _cachedLastIndex = -1;
  /// <summary>
  /// Seconds since the last press; only OnPress resets it, so it keeps running after release.
  /// </summary>
  float _dragTimer = 0.0f;
  
  /// <summary>
  /// Set by bounce while the content is outside the view, and holds off snapping until the
  /// spring-back step becomes small.
  /// </summary>
  bool _preventSnapping = false;
  // #endregion Members
    
  // #region Methods
  
  // #region Unity Flow
  protected virtual void Awake()
  {
    // With no content assigned, the component scrolls its own transform.
    if ( content == null )
      content = this.transform;
  } // method Awake
  
  public virtual void OnPress( PressGesture gesture )
  {
    if ( this.enabled )
    {
      _dragging = true;
      _dragTimer = 0;
      _flickVelocity = Vector3.zero;
    } // fi
    // Runs even when the component is disabled, so a press always stops a running snap tween.
    content.DOKill();
  } // method OnPress
  
  public virtual void OnRelease( ReleaseGesture gesture )
  {
    float speedSqr = _actualVelocity.sqrMagnitude;
    // Snaps at once if momentum is already below the coasting threshold; otherwise Update lets the
    // content coast and snaps after it slows down.
    if ( speedSqr < applyInertiaThreshold * applyInertiaThreshold && snapIndices.Count != 0 && !_preventSnapping )
    {
      snapToIndex( closestSnapIndex() );
    } // fi
  } // method OnRelease
  
  public virtual void OnPanStart( SimplePanGesture gesture )
  {
    OnPress( null ); // prevent flickering
  } // method OnPanStart

  public virtual void OnPan( SimplePanGesture gesture )
  {
    if ( this.enabled )
    {
      // Accumulates the movement actually applied after axis locks and rubber-band slowdown, so
      // momentum follows the damped drag.
      _velocity += addToLocalPosition( gesture.LocalDeltaPosition );
      constrainBounds();
    } // fi
  } // method OnPan
  
  public virtual void OnPanComplete( SimplePanGesture gesture )
  {
    // Clearing this switches Update to flick transfer, coasting, bounce and snapping.
    _dragging = false;
  } // method OnPanComplete
  // #endregion Unity Flow
  
  Vector3 addToLocalPosition( Vector3 add )
  {
    // Locked axes are zeroed first, so neither the position nor the returned movement changes
    // along them.
    if ( !horizontalScroll )
      add.x = 0;
    if ( ! verticalScroll )
      add.y = 0;
    // The rubber-band slowdown applies only to drags; coasting moves are left to constrainBounds
    // and bounce.
    if ( _dragging )
    {
      Vector3 newPostion = content.localPosition + add;
      if ( viewBoundsBounceBy.x != 0 )
      {
        // xMin is how far the content's min edge would sit inside the view's min edge after this
        // step; xMax is negative when the content's max edge would sit inside the view's max edge.
        float xMin = ( newPostion.x + bounds.min.x - viewBounds.min.x );
        float xMax = ( newPostion.x + bounds.max.x - viewBounds.max.x );
        
        if ( xMin > 0 && add.x > 0 )
        {
          // The slowdown grows linearly with the overshoot and reaches a full stop at
          // viewBoundsBounceBy. For example, with bounceBy.x = 2 and xMin = 0.5, the step is
          // scaled by 0.75. Only moves that deepen the overshoot are slowed.
          float speed = 1 - Mathf.Clamp( Mathf.Abs( xMin / viewBoundsBounceBy.x ), 0.0f, 1.0f );
          add.x *= speed;
        }
        else if ( xMax < 0 && add.x < 0 )
        {
          float speed = 1 - Mathf.Clamp( Mathf.Abs( xMax / viewBoundsBounceBy.x ), 0.0f, 1.0f );
          add.x *= speed;
        } // fi
      } // fi
      
      if ( viewBoundsBounceBy.y != 0 )
      {
        // Same rule on the y axis.
        float yMin = ( newPostion.y + bounds.min.y - viewBounds.min.y );
        float yMax = ( newPostion.y + bounds.max.y - viewBounds.max.y );
        
        if ( yMin > 0 && add.y > 0 )
        {
          float speed = 1 - Mathf.Clamp( Mathf.Abs( yMin / viewBoundsBounceBy.y ), 0.0f, 1.0f );
          add.y *= speed;
        }
        else if ( yMax < 0 && add.y < 0 )
        {
          float speed = 1 - Mathf.Clamp( Mathf.Abs( yMax / viewBoundsBounceBy.y ), 0.0f, 1.0f );
          add.y *= speed;
        } // fi
      } // fi
    } // fi

    content.localPosition += add;
    // Returns the applied step, which OnPan adds to _velocity.
    return add;
  } // method addToLocalPosition
  
  /// <summary>
  /// Clamps the content so its edges go no further than viewBoundsBounceBy past the view edges, and
  /// zeroes momentum on any clamped axis so it stops pushing into the limit. Both axes are checked
  /// whatever the scroll flags are.
  /// </summary>
  void constrainBounds()
  {
    Vector3 newPosition = content.localPosition;
    if ( content.localPosition.x + bounds.min.x > viewBounds.min.x + viewBoundsBounceBy.x )
    {
      newPosition.x = ( viewBounds.min.x + viewBoundsBounceBy.x - bounds.min.x );
      _actualVelocity.x = 0;
    }
    else if ( content.localPosition.x + bounds.max.x < viewBounds.max.x - viewBoundsBounceBy.x )
    {
      newPosition.x = ( viewBounds.max.x - viewBoundsBounceBy.x - bounds.max.x );
      _actualVelocity.x = 0;
    } // fi

    if ( content.localPosition.y + bounds.min.y > viewBounds.min.y + viewBoundsBounceBy.y )
    {
      newPosition.y = ( viewBounds.min.y + viewBoundsBounceBy.y - bounds.min.y );
      _actualVelocity.y = 0;
    }
    else if ( content.localPosition.y + bounds.max.y < viewBounds.max.y - viewBoundsBounceBy.y )
    {
      newPosition.y = ( viewBounds.max.y - viewBoundsBounceBy.y - bounds.max.y );
      _actualVelocity.y = 0;
    } // fi
    content.localPosition = newPosition;
  } // method constrainBounds

  /// <summary>
  /// After release, springs the content back toward the view edges. On each axis, the overshoot
  /// times elasticityStiffness moves the position by that amount times dt and, times bounciness, is
  /// added to momentum, while momentum is also multiplied by 1 - dampenVelocityOnBounce * dt.
  /// Example: with view min x 0, bounds min x 0, content at x 1 and stiffness 0.85, the spring is
  /// -0.85, so the content moves -0.85 * dt this frame.
  /// </summary>
  void bounce( float dt )
  {
    // Cleared on every call and set again only while outside the view, so returning inside
    // releases snapping.
    _preventSnapping = false;
    if ( !_dragging )
    {
      Vector3 newPosition = content.localPosition;
      Vector3 springVelocity = Vector3.zero;
      float dampenVelocity = 1;
      
      if ( content.localPosition.x + bounds.min.x > viewBounds.min.x )
      {
        springVelocity.x += ( viewBounds.min.x - bounds.min.x - newPosition.x ) * elasticityStiffness;
        dampenVelocity = 1 - dampenVelocityOnBounce * dt;
        _preventSnapping = true;
      }
      else if ( content.localPosition.x + bounds.max.x < viewBounds.max.x )
      {
        springVelocity.x += ( viewBounds.max.x - bounds.max.x - newPosition.x ) * elasticityStiffness;
        dampenVelocity = 1 - dampenVelocityOnBounce * dt;
        _preventSnapping = true;
      } // fi

      if ( content.localPosition.y + bounds.min.y > viewBounds.min.y )
      {
        springVelocity.y += ( viewBounds.min.y - bounds.min.y - newPosition.y ) * elasticityStiffness;
        dampenVelocity = 1 - dampenVelocityOnBounce * dt;
        _preventSnapping = true;
      }
      else if ( content.localPosition.y + bounds.max.y < viewBounds.max.y )
      {
        springVelocity.y += ( viewBounds.max.y - bounds.max.y - newPosition.y ) * elasticityStiffness;
        dampenVelocity = 1 - dampenVelocityOnBounce * dt;
        _preventSnapping = true;
      } // fi
      
      _actualVelocity *= dampenVelocity;
      _actualVelocity += springVelocity * bounciness;
      newPosition += springVelocity * dt;
      
      if ( _preventSnapping )
      {
        if ( ( newPosition - content.localPosition ).sqrMagnitude < 0.1f ) // close enough, don't require further snapping
        {
          _preventSnapping = false; 
        } // fi
      } // fi
      
      content.localPosition = newPosition;
    } // fi
  } // method bounce
  
  /// <summary>
  /// Picks the snap point whose parent-space position, the entry plus the content translation, has
  /// the smallest squared distance to snapCenter. On equal distances the first entry wins, and -1
  /// means there are no snap points. Only x and y count, and the content's rotation and scale are
  /// not applied.
  /// </summary>
  public int closestSnapIndex()
  {
    if ( snapIndices.Count != 0 )
    {
      Vector2 position = content.localPosition;
      float minimumDistance = float.PositiveInfinity;
      int minimumIndex = 0;
      for ( int i = 0; i < snapIndices.Count; i++ )
      {
        Vector2 p0 = snapIndices[ i ];
        var diff = p0 + position - snapCenter;
        var len = diff.sqrMagnitude;
        
        if ( len < minimumDistance )
        {
          minimumDistance = len;
          minimumIndex = i;
        } // fi
      } // for 
      return minimumIndex;
    } // fi 
    return -1;
  } // method closestSnapIndex
  
  /// <summary>
  /// Raises both index events only when the index differs from the last one, but tweens in either
  /// case. index must be valid for snapIndices; OnRelease and Update only call it when the list is
  /// not empty.
  /// </summary>
  public void snapToIndex( int index )
  {
    if ( _cachedLastIndex != index )
    {
      _cachedLastIndex = index;
      if ( OnIndexChanged != null )
        OnIndexChanged( index );
      if ( OnIndexChangedGlobal != null )
        OnIndexChangedGlobal( index );
    } // fi

    Vector2 centerOn = snapIndices[ index ];
    centerOnPosition( centerOn );
  } // method snapToIndex
  
  /// <summary>
  /// Tweens the content so that the content-space point centerOn lands on snapCenter, which puts
  /// the target at snapCenter - centerOn. Example: with snapCenter (0,0), content at (3,0) and
  /// centerOn (-5,0), the step is (2,0), the target is (5,0) and the duration is 2 / 100 = 0.02 s
  /// at the default snapSpeedRate.
  /// </summary>
  public void centerOnPosition( Vector2 centerOn )
  {
    var localPosition = content.localPosition; // localPosition of content -> snapCenter
    var newPosition = ( snapCenter - (Vector2)localPosition ) - centerOn; // local position of diff to center snapCenter
    float distance = newPosition.magnitude / snapSpeedRate; // how fast
    
    // Stops any earlier tween on the content so two moves do not fight.
    content.DOKill();
    var desired = localPosition + ( Vector3 )newPosition;
    // Locked axes keep their current value.
    if ( !horizontalScroll )
      desired.x = localPosition.x;
    if ( !verticalScroll )
      desired.y = localPosition.y;
      
    content.DOLocalMove( desired, distance ).SetEase( Ease.InOutSine );
    // Zeroed so the snap branch in Update, which needs nonzero momentum, does not start the same
    // snap again.
    _actualVelocity = Vector3.zero;
  } // method centerOnPosition
  
  void Update()
  {
    // Counts from the last press through the drag and after it; drives the flick window and the
    // snap delay.
    _dragTimer += Time.deltaTime;
    if ( _dragging )
    {
      // Each axis of this frame's drag and of the momentum is classed as above 0.5, below -0.5, or
      // near zero.
      bool xGreater = _velocity.x > 0.5f;
      bool xLess = _velocity.x < -0.5f;
      bool actualXGreater = _actualVelocity.x > 0.5f;
      bool actualXLess = _actualVelocity.x < -0.5f;
      bool yGreater = _velocity.y > 0.5f;
      bool yLess = _velocity.y < -0.5f;
      bool actualYGreater = _actualVelocity.y > 0.5f;
      bool actualYLess = _actualVelocity.y < -0.5f;
      // some arbitrary value (it's not inverse inertia)
      if ( ( xGreater != actualXGreater || xLess != actualXLess || yGreater != actualYGreater || yLess != actualYLess ) )
      {
        // When the classes differ, as after a reversal or when the finger holds still while
        // momentum is large, momentum decays by 8 times the frame time.
        _actualVelocity -= _actualVelocity * Time.deltaTime * 8f;
      } // fi
      
      if ( _dragTimer < flickMaximumDuration )
      {
        _flickVelocity += _velocity * flickAccelerateFactor;
      } //fi
        
      // _velocity is emptied afterwards, so each pan movement counts once.
      _actualVelocity += _velocity * accelerateFactor;
      _velocity = Vector3.zero;
    }
    else
    {
      // On a release inside the flick window, the collected flick is added once; zeroing it keeps
      // later frames in the window from adding it again.
      if ( _dragTimer < flickMaximumDuration )
      {
        _actualVelocity += _flickVelocity;
        _flickVelocity = Vector3.zero;
      } // fi
      float velocitySqr = _actualVelocity.sqrMagnitude;
      if ( velocitySqr > applyInertiaThreshold * applyInertiaThreshold )
      {
        addToLocalPosition( _actualVelocity * Time.deltaTime );
        constrainBounds();
        bounce( Time.deltaTime );

        // Example: inverseInertia 0.5 at 60 frames per second removes about 0.83% of momentum per
        // frame.
        float deccelerateRate = Mathf.Clamp01( inverseInertia * Time.deltaTime );
        _actualVelocity.x -= _actualVelocity.x * deccelerateRate;
        _actualVelocity.y -= _actualVelocity.y * deccelerateRate;
      }
      else if ( _preventSnapping )
      {
        // Still outside the view with momentum under the threshold: keep clamping and springing
        // back before any snap.
        constrainBounds();
        bounce( Time.deltaTime );
      }
      else if ( velocitySqr > 0.0f && snapIndices.Count != 0 && _dragTimer > snapMinimumDelay )
      {
        // Starts a snap only once momentum has slowed below the threshold and snapMinimumDelay has
        // passed since the press.
        int minimumIndex = closestSnapIndex();
        snapToIndex( minimumIndex );
      }
      else if ( snapIndices.Count == 0 )
      {
        // Without snap points, the content only settles back inside the view.
        constrainBounds();
        bounce( Time.deltaTime );
      } // fi
    } // fi
  } // method Update
  
  /// <summary>
  /// Draws the view rectangle in red, the hard limit after the bounce margin in green and the
  /// content bounds in blue, plus white cubes at the snap points and a gray sphere at snapCenter.
  /// </summary>
  void OnDrawGizmos()
  {
    // Falls back to its own transform because Awake does not run in the editor before gizmos are
    // drawn.
    Transform content = this.content;
    if ( content == null )
      content = this.transform;
    
    Vector2 viewMin = viewBounds.min;
    Vector2 viewMax = viewBounds.max;

    Vector2 viewSwap1 = new Vector2( viewMin.x, viewMax.y );
    Vector2 viewSwap2 = new Vector2( viewMax.x, viewMin.y );
    
    Vector2 areaMin = bounds.min;
    Vector2 areaMax = bounds.max;

    Vector2 areaSwap1 = new Vector2( bounds.min.x, bounds.max.y );
    Vector2 areaSwap2 = new Vector2( bounds.max.x, bounds.min.y );
    
    Vector2 boundsMin = viewMin + viewBoundsBounceBy;
    Vector2 boundsMax = viewMax - viewBoundsBounceBy;
    Vector2 boundsSwap1 = new Vector2( boundsMin.x, boundsMax.y );
    Vector2 boundsSwap2 = new Vector2( boundsMax.x, boundsMin.y );
    
    // The view and limit rectangles are mapped through the parent and the content bounds through
    // the content itself; without a parent, the raw coordinates are drawn.
    if ( content.parent != null )
    {
      viewMin = content.parent.TransformPoint( viewMin );
      viewMax = content.parent.TransformPoint( viewMax );
      viewSwap1 = content.parent.TransformPoint( viewSwap1 );
      viewSwap2 = content.parent.TransformPoint( viewSwap2 );
      
      areaMin = content.TransformPoint( areaMin );
      areaMax = content.TransformPoint( areaMax );
      areaSwap1 = content.TransformPoint( areaSwap1 );
      areaSwap2 = content.TransformPoint( areaSwap2 );
      
      boundsMin = content.parent.TransformPoint( boundsMin );
      boundsMax = content.parent.TransformPoint( boundsMax );
      boundsSwap1 = content.parent.TransformPoint( boundsSwap1 );
      boundsSwap2 = content.parent.TransformPoint( boundsSwap2 );
    } // fi
    
    Gizmos.color = Color.red;
    Gizmos.DrawLine( viewMin, viewSwap1 );
    Gizmos.DrawLine( viewMax, viewSwap1 );
    Gizmos.DrawLine( viewMax, viewSwap2 );
    Gizmos.DrawLine( viewMin, viewSwap2 );

    Gizmos.color = Color.green;
    Gizmos.DrawLine( boundsMin, boundsSwap1 );
    Gizmos.DrawLine( boundsMax, boundsSwap1 );
    Gizmos.DrawLine( boundsMax, boundsSwap2 );
    Gizmos.DrawLine( boundsMin, boundsSwap2 );
    
    Gizmos.color = Color.blue;
    Gizmos.DrawLine( areaMin, areaSwap1 );
    Gizmos.DrawLine( areaMax, areaSwap1 );
    Gizmos.DrawLine( areaMax, areaSwap2 );
    Gizmos.DrawLine( areaMin, areaSwap2 );
    
    Gizmos.color = Color.white;
    for ( int i = 0; i < snapIndices.Count; i++ )
    {
      Vector3 pos = content.TransformPoint( snapIndices[ i ] );
      Gizmos.DrawCube( pos, Vector3.one * 0.2f );
    } // for 
    
    Gizmos.color = Color.gray;
    Gizmos.DrawSphere( content.ParentTransformPoint( snapCenter ), 0.2f );
  } // method OnDrawGizmos
  
  // #endregion Methods    
} // class TBScrollArea
