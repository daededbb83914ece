/*
 * Moves, rotates and scales a transform from TouchScript pan, rotate and scale gestures, or from
 * equivalent calls made by a selection bar or other callers. Gesture handlers only accumulate
 * targets: the pending delta, the target rotation and the target scale. Update moves the transform
 * a frame-rate-scaled fraction toward these targets each frame, so motion eases out. Pan
 * completion either snaps to a grid with a tween or lets the remaining delta coast as momentum
 * until it becomes tiny. Static and instance events report start, each move and end.
 */
using UnityEngine;
using System;
using TouchScript;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using DG.Tweening;
using Daltevio;

/// <summary>
/// TouchTransformBehavior uses pan, rotate and scale gestures to move, rotate and scale a transform.
/// </summary>
public class TouchTransformBehavior : MonoBehaviour, ITBSelectionBarItemMoveable
{
	#region Transform Gestures

	public delegate void TransformMovedEvent(TouchTransformBehavior behavior);

	public static event TransformMovedEvent TransformMoveStartedGlobal;
    public static event TransformMovedEvent TransformMovedGlobal;
    public static event TransformMovedEvent TransformMoveEndedGlobal;

    public event TransformMovedEvent TransformMoveStarted;
    public event TransformMovedEvent TransformMoved;
    public event TransformMovedEvent TransformMoveTouchEnded;
    public event TransformMovedEvent TransformMoveEnded;

	[Header("Transform to control, will use this one if null")]
	public Transform controllingTransform;

	[Header("Gestures that we listen to, will use this objects if null")]
	public SimplePanGesture panGesture;
	public SimpleScaleGesture scaleGesture;
	public SimpleRotateGesture rotateGesture;

    [Header("Options")]
    public float movementBeforeOffset = 4;
    public float offsetSpeed = 1f;
	public float offsetSmoothingTime = 0.1f;
    public Vector3 idealOffsetFromTransform = new Vector3(0,4,0);
    /// <summary>
    /// Zero turns snapping off. Otherwise each component, multiplied by 2.55, gives a grid cell
    /// size.
    /// </summary>
    public Vector2 snapToGrid = Vector2.zero;
    public float Speed = 10f;
    public bool canBeDisposedDirectly;
    public bool isPanning {get{return _isPanning;}}
    public bool centerOnTouch = true;
	#endregion

	/// <summary>
	/// Pan distance not yet applied. Each frame Update takes a fraction of it, and updateMovement
	/// subtracts that fraction.
	/// </summary>
	private Vector3 _deltaToGo = Vector3.zero;
    public Vector3 deltaToGo { get { return _deltaToGo; } set { _deltaToGo = value; } }

    private Vector3 scaleToGo;

    private Vector3 _offset;
    private float _movement;
    private float _offsetTimer;

     
    public Vector3 panMultiplier = Vector3.one;
    public Vector3 flickMultiplier = Vector3.one;

    private Quaternion rotationToGo;

    private bool _hasMomentum;
    private bool _isPanning;


    /// <summary>
    /// Awake this instance. Set defaults. 
    /// </summary>
    void Awake()
    {
        setDefaults();
    }

	/// <summary>
	/// Set pan, scale, and rotate based on whether or not they are null.
	/// </summary>
	private void lazyInitTouchGestures()
	{
		if (panGesture==null)
		{
            panGesture = GetComponent<SimplePanGesture>();
		}
		
		if (scaleGesture==null)
		{
            scaleGesture = GetComponent<SimpleScaleGesture>();
		}
		
		if (rotateGesture==null)
		{
            rotateGesture = GetComponent<SimpleRotateGesture>();
		}
	}
	

    /// <summary>
    /// Raises the enable event by calling 'lazyInitTouchGestures'
    /// and subscribing to gesture events (pan, scale, rotate)
    /// </summary>
	void OnEnable()
	{
		lazyInitTouchGestures();
        if (panGesture != null)
        {
            panGesture.Panned += panHandler;
            panGesture.PanCompleted += panCompletedHandler;
            panGesture.PanStarted += panStartedHandler;
        }
        if (scaleGesture != null) scaleGesture.Scaled += scaleHandler;
        if (rotateGesture != null) rotateGesture.Rotated += rotateHandler;
    }

    /// <summary>
    /// Raises the disable event by cleaning up events registered in OnEnable.
    /// </summary>
    void OnDisable()
    {
        if (panGesture != null)
        {
            panGesture.Panned -= panHandler;
            panGesture.PanCompleted -= panCompletedHandler;
            panGesture.PanStarted -= panStartedHandler;
        }
        if (scaleGesture != null) scaleGesture.Scaled -= scaleHandler;
        if (rotateGesture != null) rotateGesture.Rotated -= rotateHandler;
	}

    private void updateMovement(Vector3 delta)
    {
        // reduce offset while panning once moved far enough
        Vector3 offsetDiff = Vector3.zero;
        _deltaToGo -= delta;
        // The offset is used up only while a finger is down, after the movement budget is spent,
        // and within offsetSmoothingTime of the last pan update. Each frame removes min(1,
        // offsetSpeed*dt) of what remains, about 1/60 at offsetSpeed 1 and 60 fps.
        if (_isPanning && _movement < 0 && _offsetTimer > 0)
        {
            offsetDiff = _offset * (Math.Min(1, offsetSpeed * Time.deltaTime));
            _offset -= offsetDiff;
            _offsetTimer -= Time.deltaTime;
        }
        Vector3 nextPosition = controllingTransform.position + delta + offsetDiff;
        // Move events fire only when the position actually changes.
        if (nextPosition != controllingTransform.position)
        {
            controllingTransform.position = nextPosition;
            
            if (TransformMovedGlobal != null) TransformMovedGlobal(this);
            if (TransformMoved != null)	TransformMoved(this);
        }
    }
	
	/// <summary>
	/// On update calculate delta to do a tween effect between current position
	/// and the next required position.
	/// </summary>
	void Update()
	{
        // With Speed 10 at 60 fps, t is about 0.167, so each frame covers a sixth of the remaining
        // delta. At 10 fps or slower, t reaches 1 and the whole delta is applied at once.
        float t = Math.Min(1, Speed * Time.deltaTime);
         
        // calculate deltas
        Vector3 delta = _deltaToGo * t;
		
		if (_isPanning)
		{
            updateMovement(delta);
		}
        else if (_hasMomentum)
        {
            // Coasting stops once the step length drops to 0.01 (squared 0.0001), and the ended
            // events fire then.
            if (delta.sqrMagnitude > 0.0001f)
            {
                updateMovement(delta);
            }
            else
            {
                _hasMomentum = false;
                endedEvent();
            }
        }
		
		if (scaleGesture != null)
		{
			// Scale and rotation ease toward the targets set by the handlers with the same t, but
			// only when the matching gesture exists.
			Vector3 nextScale = Vector3.Lerp(controllingTransform.localScale, scaleToGo, t);
			if (nextScale != controllingTransform.localScale)
			{
				controllingTransform.localScale = nextScale;
			}
		}
		
		if (rotateGesture != null)
		{
            controllingTransform.localRotation = Quaternion.Lerp(controllingTransform.localRotation, rotationToGo, t);
		}
	}
	
	
	/// <summary>
	/// Default setup if nothing is assgined.
	/// </summary>
	private void setDefaults()
	{
		if (controllingTransform == null) controllingTransform = transform;
        // Starting the targets at the current rotation and scale keeps Update from changing either
        // before any gesture arrives.
        rotationToGo = controllingTransform.localRotation;
        scaleToGo = controllingTransform.localScale;
	}
	
	
	/// <summary>
	/// Raises the pan started event.
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="e">Event data.</param>
	private void panStartedHandler(object sender, EventArgs e)
	{
		SimplePanGesture gesture = (SimplePanGesture) sender;
		panStartedAt(gesture.WorldTransformCenter);
	}
    private void panStartedAt(Vector3 pos)
    {
        _isPanning = true;
        _hasMomentum = true;
		// _offset is the extra displacement still to be added on top of the pan. With
		// centerOnTouch it also includes the gap from the transform to the touch point, so the
		// transform drifts to the touch point plus the ideal offset.
		_offset = TBMath.multiplyComponents(idealOffsetFromTransform, panMultiplier);
        _movement = movementBeforeOffset;
        // Clearing the pending delta drops any coasting left over from the previous pan.
        _deltaToGo = Vector3.zero;
		
		if (centerOnTouch) 
		{
            _offset += (pos - controllingTransform.position);
		}

        if (TransformMoveStartedGlobal != null) TransformMoveStartedGlobal(this);
        if (TransformMoveStarted != null) TransformMoveStarted(this);
    }

	
	/// <summary>
	/// Raises the pan event and calculates distance to move.
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="e">Event data.</param>
	private void panHandler(object sender, EventArgs e)
	{
		SimplePanGesture gesture = (SimplePanGesture) sender;
        Vector3 deltaMoved = TBMath.multiplyComponents(gesture.WorldDeltaPosition, panMultiplier);
        panBy(deltaMoved);
	}
    private void panBy(Vector3 delta)
    {
        _deltaToGo += delta;
        // The whole pending delta is subtracted, not just this update's share. Example: with a
        // budget of 4 and (1, 0.5) pending, the budget drops to 2.5.
        _movement -= Mathf.Abs(_deltaToGo.x) + Mathf.Abs(_deltaToGo.y);
        // Each pan update restarts the window in which the offset may shrink.
        _offsetTimer = offsetSmoothingTime;
		
		if (canBeDisposedDirectly)
		{
			TBSelectionBarItemDisposalArea.movedGameObject(controllingTransform.gameObject);
		}
    }
	
	private void panCompletedHandler(object sender, EventArgs e)
	{
		panCompleted();
	}
	
	private void panCompleted()
	{
		_isPanning = false;
		
		if (snapToGrid != Vector2.zero)
		{
            _hasMomentum = false;
            // Example: snapToGrid (1,1) gives 2.55-unit cells, and a target x of 6 rounds 2.35 to
            // 2, giving 5.1. The Vector2 result gives the tween target a z of 0.
            var cellSize = snapToGrid * 2.55f;
            var currPosition = controllingTransform.position + _deltaToGo;
			Vector2 snapIndex;
			snapIndex.x = Mathf.RoundToInt(currPosition.x / cellSize.x);
			snapIndex.y = Mathf.RoundToInt(currPosition.y / cellSize.y);
			currPosition = (Vector2)TBMath.multiplyComponents(snapIndex, cellSize);
            
            controllingTransform.DOMove(currPosition, 0.35f).OnComplete(()=>
            {
               endedEvent(); 
            });
		}
		else
		{
            // Without snapping, the leftover delta is scaled by flickMultiplier, and Update lets
            // it coast off under momentum.
            _deltaToGo = TBMath.multiplyComponents(_deltaToGo, flickMultiplier);
			
            if (TransformMoveTouchEnded != null) TransformMoveTouchEnded(this);
        }
		
		if (canBeDisposedDirectly)
		{
			// The drop is reported whether or not the item snapped.
			TBSelectionBarItemDisposalArea.droppedGameObject(controllingTransform.gameObject);
		}
	}

    private void endedEvent()
    {
        if (TransformMoveEndedGlobal != null) TransformMoveEndedGlobal(this);
        if (TransformMoveEnded != null) TransformMoveEnded(this);
    }
	
	/// <summary>
	/// Raises the rotate event.
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="e">Event data.</param>
	private void rotateHandler(object sender, EventArgs e)
	{
		SimpleRotateGesture gesture = (SimpleRotateGesture) sender;
		
		// Deltas of 0.01 or less are ignored. For a child transform, the axis is converted into
		// the parent's space because rotationToGo is a local rotation.
		if (Math.Abs(gesture.DeltaRotation) > 0.01)
		{
            if (controllingTransform.parent == null)
            {
                rotationToGo = Quaternion.AngleAxis(gesture.DeltaRotation, gesture.RotationAxis) * rotationToGo;
            }
            else
            {
                rotationToGo = Quaternion.AngleAxis(gesture.DeltaRotation, controllingTransform.parent.InverseTransformDirection(gesture.RotationAxis)) * rotationToGo;
            }
		}
	}
	
	/// <summary>
	/// Raises the scale event.
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="e">Event data.</param>
	private void scaleHandler(object sender, EventArgs e)
	{
		var gesture = (SimpleScaleGesture) sender;
		
		// Factors within 0.00001 of 1 are ignored. Larger ones multiply the target scale, so
		// successive pinches compound.
		if (Math.Abs(gesture.LocalDeltaScale - 1)  > 0.00001)
		{
			scaleToGo *= gesture.LocalDeltaScale;
		}
	}

    /// <summary>
    /// Stops coasting but keeps the pending delta. The ended events fire only when sendEvent is
    /// true.
    /// </summary>
    public void cancelMomentum(bool sendEvent=false)
    {
        _hasMomentum = false;
        if (sendEvent) endedEvent();
    }
    
    public void SelectionBarOnPanStart(SimplePanGesture gesture, Camera fromCamera, Camera toCamera)
	{
        panStartedAt(gesture.WorldTransformCenter);
	}

	public void SelectionBarOnPanComplete(SimplePanGesture gesture, Camera fromCamera, Camera toCamera)
	{
		panCompletedHandler(gesture, null);
	}

	public void SelectionBarOnPan(SimplePanGesture gesture, Camera fromCamera, Camera toCamera)
	{
        // Example: a toCamera size of 10 against a fromCamera size of 5 doubles the drag.
        // panMultiplier is not applied on this path.
        float camScaleMultiplier = toCamera.orthographicSize / fromCamera.orthographicSize; 
        panBy(gesture.WorldDeltaPosition * camScaleMultiplier);
	}

    public void OnPanStartAtWorldPosition(Vector3 worldPos)
    {
        panStartedAt(worldPos);
    }
    public void OnPanAtWorldDeltaPosition(Vector3 worldDeltaPos)
    {
		Vector3 deltaMoved = TBMath.multiplyComponents(worldDeltaPos, panMultiplier);
        panBy(deltaMoved);
    }
    public void OnPanCompleteNoParameter()
    {
        panCompleted();
    }
}
