/*
 * Drives an orthographic camera from raw TouchScript touches. It subscribes to the TouchManager's
 * began, moved, ended and cancelled events and keeps its own list of active touches. Two fingers
 * pinch-zoom by changing the orthographic size and shifting the camera so the content under the
 * fingers' midpoint stays under it; one finger, or a SimplePanGesture calling OnPan, pans. Each
 * pan delta is also summed into a per-frame velocity that Update folds into an inertia velocity,
 * which keeps the camera moving after release. With respectBounds set, drags are resisted past the
 * content bounds, springs pull the view and zoom back within limits, and the position is clamped
 * to the bounds plus the bounce margins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TouchScript.Gestures.Simple;
using TouchScript;
using TouchScript.Gestures;
using TouchScript.Hit;
using TouchScript.Layers;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using System.Linq;
using Daltevio;

public class TBPanZoomController : MonoBehaviour
{
	public delegate void ControllerZoomedEvent(TBPanZoomController controller);
	
	/// <summary>
	/// These are static, so they fire for every controller instance; handlers receive the
	/// controller that changed. ControllerPanned is raised from addToPosition, so inertia and
	/// bounce moves raise it too, not only finger moves.
	/// </summary>
	public static event ControllerZoomedEvent ControllerZoomed;
	public static event ControllerZoomedEvent ControllerPanned;
	
	#region Inspector

	[Header("Camera we're controlling")]
	public Camera panZoomCamera;

	[Header("Bounds of the content")]
	public Bounds bounds;
	/// <summary>
	/// How far the view may travel past bounds on each axis, in world units. Drags slow down across
	/// this margin, and the hard clamp allows it.
	/// </summary>
	public Vector2 boundsBounceBy;
	
	public bool respectBounds = false;
	
	public bool disallowVertPanWhenPanHorz;
	public bool disallowHorzPanWhenPanVertical;
	
	public bool allowHorizontalPan = true;
	public bool allowVerticalPan = true;

	/// <summary>
	/// When set, only SimplePanGestures under this transform are paused during a pinch; otherwise
	/// every one in the scene is paused.
	/// </summary>
	public Transform disablePansRoot;
	
	/// <summary>
	/// Margins by which a pinch may take the ortho size below minimumOrthoSize or above
	/// maximumOrthoSize before the hard clamp; bounce eases the size back after release.
	/// </summary>
	public float orthoBounceMinBy = 0;
	public float orthoBounceMaxBy = 0;

	[Header("Control Options")]
	public bool controlPanning = true;
	public bool controlZooming = true;
	public bool disablePanningOnZoom = true;
	public bool useGestureForPanning = true;

	[Header("Zooming Options")]
	public float startZoomThresholdCentimeters = 0.1f;
	[Range(0, 1)]
	public float zoomSpeed = 1;
	public float zoomBounce = 8;
	
	[Header("Camera Size Options")]
	public float minimumOrthoSize = 1;
	public float maximumOrthoSize = 3;

	[Header("Physical Properties")]
	public float accelerateFactor = 1.1f;
	/// <summary>
	/// Inertia decay: each frame the velocity loses dt × stoppingSpeed of itself, e.g. 0.16 at dt
	/// 0.016 with 10.
	/// </summary>
	public float stoppingSpeed = 10f;
	[Range(0, 10)]
	public float elasticityStiffness = .85f, bounciness = .9f;
	[Range(0, 5)]
	public float dampenVelocityOnBounce = .95f;
	
	[Header("Advanced Sizing: Minimum is based on pixel units")]
	public bool calculateMinimumOrthoSize = true;
	public bool calculateMaximumOrthoSize = true;
	public int pixelsPerUnit = 100;
	[Tooltip("Max Ortho Size is min * size factor")]
	public float maximumOrthoSizeFactor = 3f;

	[Header("Touchscript layer: will use default on camera otherwise")]
	public TouchScript.Layers.TouchLayer projectionLayer;
	
	[Header("Debug")]
	public GUIText displayScale;

	#endregion

	#region Private variables
	
	private Plane _worldTransformPlane;

	/// <summary>
	/// Touches seen beginning and not yet ended; the first two in this list drive the pinch.
	/// </summary>
	private List<ITouch> _touches = new List<ITouch>();
	/// <summary>
	/// Gestures this controller switched off for a pinch, so that only those are re-enabled
	/// afterwards.
	/// </summary>
	private List<SimplePanGesture> _disabledPanGestures = new List<SimplePanGesture>();
	/// <summary>
	/// _actualVelocity is the inertia velocity, applied in world units per second; _velocity sums
	/// the raw world deltas of the current frame and is reset in each Update.
	/// </summary>
	private Vector2 _actualVelocity = Vector3.zero;
	private Vector2 _velocity = Vector3.zero;
	
	private Bounds _cameraBounds;

	#endregion

	/// <summary>
	/// Inverting the world delta moves the camera opposite to the finger, so the content follows
	/// it; the delta is also summed into _velocity for inertia.
	/// </summary>
	public void OnPan(SimplePanGesture gesture)
	{
		if (controlPanning && useGestureForPanning)
		{
			_velocity += (Vector2)(-gesture.WorldDeltaPosition);
			addToPosition(-gesture.WorldDeltaPosition);
			constrainBounds();
		}
	}

	void Awake()
	{
		// Plane through the world origin with its normal along this object's forward axis; screen
		// points are projected onto it to get world positions.
		_worldTransformPlane = new Plane(transform.TransformDirection(Vector3.forward), 0f);
	}

	private void Start()
	{
		// Guards the division below. Example: a 1080-pixel-high screen at 100 pixels per unit
		// gives a minimum size of 5.4, where one unit spans 100 pixels, and a factor of 3 gives a
		// maximum of 16.2.
		if (pixelsPerUnit < 1) pixelsPerUnit = 1;
		if(calculateMinimumOrthoSize)
			minimumOrthoSize = (Screen.height / (2f * pixelsPerUnit));
		
		if(calculateMaximumOrthoSize)
			maximumOrthoSize = (minimumOrthoSize * maximumOrthoSizeFactor);
		
		if (panZoomCamera == null) {
			panZoomCamera = Camera.main;
		}
		
		if (projectionLayer == null) {
			projectionLayer = panZoomCamera.GetComponent<TouchScript.Layers.TouchLayer>();
		}
	}

	/// <summary>
	/// Index is clamped to 0 or 1, so only the first two touches are ever read; the list must hold
	/// an entry at that index.
	/// </summary>
	protected virtual Vector2 getPointScreenPosition(IList<ITouch> touches, int index)
	{
		if (index < 0) index = 0;
		else if (index > 1) index = 1;
		return touches[index].Position;
	}

	protected virtual Vector2 getPointPreviousScreenPosition(IList<ITouch> touches, int index)
	{
		if (index < 0) index = 0;
		else if (index > 1) index = 1;
		return touches[index].PreviousPosition;
	}
	
	private bool _startZooming = false;

	/// <summary>
	/// Sets enabled on the remembered gestures only when disablePanningOnZoom is on, while
	/// clearArray empties the list either way. Exceptions from gestures that no longer exist are
	/// swallowed so the rest still get toggled.
	/// </summary>
	private void setPanGesturesEnabled(bool enabled, bool clearArray = false) {
		if(disablePanningOnZoom) {
			for(var i = 0; i < _disabledPanGestures.Count; ++i) {
				try {
					//the SimplePanGestures may have be destroyed
					var gesture = _disabledPanGestures[i];
					gesture.enabled = enabled;
				}
				catch {}
			}
		}

		if(clearArray) {
			_disabledPanGestures.Clear();
		}
	}

	/// <summary>
	/// If the TouchManager's touch count disagrees with the tracked list, this drops all tracked
	/// touches, ends any pinch and restores paused pan gestures, so a missed event cannot leave the
	/// controller stuck zooming.
	/// </summary>
	private void sanityCheck() {
		if(TouchManager.Instance.NumberOfTouches != _touches.Count) {
			_touches.Clear();
			_startZooming = false;
			setPanGesturesEnabled(true, true);
		}
	}

	private void touchesBeganDelegate(object sender, TouchEventArgs e) {
		
        foreach (var t in e.Touches) {
			_touches.Add(t);
        }
		
		// True only for the batch that takes the count from one or none to two or more. Example: 1
		// held plus 1 new gives 2 - 1 = 1. A third finger gives 3 - 1 = 2, so it does not restart
		// the pinch.
		if(_touches.Count > 1 && _touches.Count - e.Touches.Count <= 1) {
			_startZooming = false;
			// -1 marks the spacing as not yet sampled; the next move records it.
			_initialZoomLength = -1;
			if(disablePanningOnZoom) {

				SimplePanGesture[] panGestures;

				if(disablePansRoot != null) {
					panGestures = disablePansRoot.GetComponentsInChildren<SimplePanGesture>();
				} else {
					panGestures = FindObjectsOfType<SimplePanGesture>();
				}

				foreach(var pg in panGestures) {
					// Only gestures that were enabled are recorded, so ones already off stay off
					// afterwards.
					if(pg.enabled) {
						pg.enabled = false;
						_disabledPanGestures.Add(pg);
					}
				}
			}
		}

		sanityCheck();

    }
	
	private float _initialZoomLength = -1f;

	private void touchesMovedDelegate(object sender, TouchEventArgs e) {
		
		if (projectionLayer != null) {
			
			// Pinching needs two tracked touches and takes priority over single-finger panning.
			if(_touches.Count > 1 && controlZooming) {
				
				Vector3 oldWorld, newWorld;
				float scale = 1;

				Vector2 p1 = getPointScreenPosition(_touches, 0);
				Vector2 p2 = getPointScreenPosition(_touches, 1);

				//check if we've exceeded the zoom threshold
				if(_startZooming == false) {
					var screenZoomLength = ((p2 - p1).magnitude) / TouchManager.Instance.DotsPerCentimeter;
					// The first move only samples the spacing. Zooming starts once the spacing
					// changes by more than startZoomThresholdCentimeters, e.g. from 2.0 cm to 2.15
					// cm with a threshold of 0.1.
					if (_initialZoomLength < 0) _initialZoomLength = screenZoomLength;
					else if(Mathf.Abs(screenZoomLength - _initialZoomLength) > startZoomThresholdCentimeters) {
						_startZooming = true;
					}
				} else {

					// World point under center of two touches
					var new_world_position = projectionLayer.ProjectTo(p1, _worldTransformPlane);
					var new_world_position2 = projectionLayer.ProjectTo(p2, _worldTransformPlane);
					// Vector between the two projected current points; its length is compared with
					// the previous spacing below.
					var current_world_position_midpoint = new_world_position2 - new_world_position;

					var p0 = getPointPreviousScreenPosition(_touches, 0);
					var p3 = getPointPreviousScreenPosition(_touches, 1);

					var old_world_position = projectionLayer.ProjectTo(p0, _worldTransformPlane);
					var old_world_position2 = projectionLayer.ProjectTo(p3, _worldTransformPlane);

					var pD4 = (p0 + p3) * 0.5f;
					var pD5 = (p1 + p2) * 0.5f;

					var magnitude = Vector3.Distance(old_world_position2, old_world_position);
					var curMagnitude = current_world_position_midpoint.magnitude;

					// Ratio of current to previous world spacing: spreading the fingers gives a
					// scale above 1, which zooms in. A zero previous spacing yields 1 to avoid
					// dividing by zero.
					scale = (magnitude > 0) ? (curMagnitude / magnitude) : 1;
					
					var s = zoomSpeed;
					var orthoSize = panZoomCamera.orthographicSize;

					// Past a limit, the zoom response fades across the bounce margin. Example:
					// maximum 3, orthoBounceMaxBy 1 and size 3.5 give s = 0.5 × zoomSpeed.
					if (orthoBounceMinBy > 0 || orthoBounceMaxBy > 0) {
						if (orthoSize > maximumOrthoSize) {
							s *= 1 - (orthoSize - maximumOrthoSize)/orthoBounceMaxBy;
						}
						else if (orthoSize < minimumOrthoSize) {
							s *= 1 - (minimumOrthoSize - orthoSize)/orthoBounceMinBy;
						}
					}

					// Pulls scale toward 1 by 1 - s: with s at 0.5, a scale of 1.2 becomes 1.1;
					// with s at 0 there is no zoom.
					scale = Mathf.Lerp(scale, 1f, 1f - s);

					// World point under center of two touches, prior to zoom
					oldWorld = projectionLayer.ProjectTo(pD4, _worldTransformPlane);

					// Dividing by scale shrinks the view when the fingers spread: size 2 with
					// scale 1.25 becomes 1.6. The result is clamped to the limits widened by the
					// bounce margins.
					orthoSize = panZoomCamera.orthographicSize / scale;
					panZoomCamera.orthographicSize = Mathf.Clamp(orthoSize, minimumOrthoSize - orthoBounceMinBy, maximumOrthoSize + orthoBounceMaxBy);

					// World point under center of two touches, after zoom (camera has changed since it's an ortho camera)
					newWorld = projectionLayer.ProjectTo(pD5, _worldTransformPlane);

					var shift = newWorld - oldWorld;

					// Subtracting the shift keeps the content that was under the previous midpoint
					// under the current one, so the camera also pans with the pinch's midpoint.
					panZoomCamera.transform.position -= shift;

					if (displayScale) {
						
						// Reads 100% at minimumOrthoSize and 50% at twice that size.
						var scale_percent = 100 / (panZoomCamera.orthographicSize / minimumOrthoSize);
						displayScale.text = "Scale: " + ((int)scale_percent) + "%";
					}

					if (ControllerZoomed != null) {
						ControllerZoomed(this);
					}
				}
			}
			
			// Get old point world position
			else if(_touches.Count == 1 && controlPanning && !useGestureForPanning) {
			
				// Get current point screen position
				var current_pos = getPointScreenPosition(_touches, 0);
			
				// Get the screen position from last frame
				var from_pos = getPointPreviousScreenPosition(_touches, 0);

				// Get projected points
				var from_point = projectionLayer.ProjectTo(from_pos, _worldTransformPlane);
				var to_point = projectionLayer.ProjectTo(current_pos, _worldTransformPlane);

				// World distance the finger moved this frame. The camera moves by its negative so
				// the content follows the finger, and the same value feeds the inertia sum, as in
				// OnPan.
				var movingBy = to_point - from_point;
			
				// Add elasticity
				_velocity += (Vector2)(-movingBy);
			
				// Apply diff
			
				addToPosition(-movingBy);
				constrainBounds();
			}
		}

	}

    private void touchesEndedDelegate(object sender, TouchEventArgs e) {
        foreach (var t in e.Touches)
        {
	      	if (_touches.Contains(t)) {
	        	_touches.Remove(t);
      		}
        }
		
		// True only when this batch drops the count from two or more to one or none, ending a
		// pinch; paused pan gestures resume then.
		if(_touches.Count <= 1 && _touches.Count + e.Touches.Count > 1) {
			setPanGesturesEnabled(true, true);
		}
		
		sanityCheck();
    }
	
	/// <summary>
	/// Sets the size directly to a fraction of the maximum, with no clamp and no event; e.g. 0.5
	/// with a maximum of 16.2 gives 8.1.
	/// </summary>
	public void zoomOutCompletely(float percentage = 1f) {
		panZoomCamera.orthographicSize = maximumOrthoSize * percentage;
	}

	/// <summary>
	/// Visible world rectangle of the camera: its height is twice the ortho size and its width is
	/// that times the aspect, e.g. size 5 at 16:9 is about 17.8 by 10. The result is stored in
	/// _cameraBounds and returned by value.
	/// </summary>
	public Bounds calculateCameraBounds() {
		var size = panZoomCamera.orthographicSize * 2;
		var width = size * panZoomCamera.aspect;
		var sizeV = new Vector3(width, size, 0);

		_cameraBounds.center = panZoomCamera.transform.position;
		_cameraBounds.size = sizeV;
		return _cameraBounds;
	}

	/// <summary>
	/// Moves the camera by add after zeroing disallowed axes and returns the delta actually
	/// applied. A zero delta returns early without raising ControllerPanned.
	/// </summary>
	private Vector3 addToPosition(Vector3 add) {
		
		if(!allowHorizontalPan) {
			add.x = 0;
		}

		if(!allowVerticalPan) {
			add.y = 0;
		}
		
		if(add == Vector3.zero) return add;
		// Resistance applies only while a finger is down; inertia and bounce moves after release
		// are not slowed here.
		if(_touches.Count > 0) {
			// The candidate position is clamped first, so the overshoot cannot exceed the bounce
			// margin and p reaches 0 at the margin's edge.
			var newPos = processToValidPosition(panZoomCamera.transform.position + add);
			var rect = calculateCameraBounds();
			var s = (Vector2)(rect.size * .5f);

			if(boundsBounceBy.x != 0) {
				float distToLeft = bounds.min.x - (newPos.x - s.x);
				float distToRight = (newPos.x + s.x) - bounds.max.x;
				if(distToLeft > 0 && add.x < 0) {
					// Only moves heading further out are slowed, by the share of the margin
					// already used. Example: margin 2, overshoot 0.5 and add.x -1 give p 0.75 and
					// a move of -0.75.
					float p = 1 - Mathf.Clamp(Mathf.Abs(distToLeft / boundsBounceBy.x), 0, 1);
					add.x *= p;
				} else if(distToRight > 0 && add.x > 0) {
					float p = 1 - Mathf.Clamp(Mathf.Abs(distToRight / boundsBounceBy.x), 0, 1);
					add.x *= p;
				}
			}

			if(boundsBounceBy.y != 0) {
				float distToTop = bounds.min.y - (newPos.y - s.y);
				float distToBottom = (newPos.y + s.y) - bounds.max.y;
				if(distToTop > 0 && add.y < 0) {
					float p = 1 - Mathf.Clamp(Mathf.Abs(distToTop / boundsBounceBy.y), 0, 1);
					add.y *= p;
				} else if(distToBottom > 0 && add.y > 0) {
					float p = 1 - Mathf.Clamp(Mathf.Abs(distToBottom / boundsBounceBy.y), 0, 1);
					add.y *= p;
				}
			}
		}

		panZoomCamera.transform.position += add;

		if(ControllerPanned != null) {
			ControllerPanned(this);
		}

		return add;
	}

	/// <summary>
	/// Hard clamp to the bounds widened by the bounce margins, applied only when respectBounds is
	/// on.
	/// </summary>
	private void constrainBounds() {
		if(respectBounds) {
			var pos = processToValidPosition(panZoomCamera.transform.position);
			panZoomCamera.transform.position = pos;
		}
	}

	/// <summary>
	/// Returns pos shifted so the camera's visible rect, at its current size, lies within bounds
	/// widened by boundsBounceBy, or by nothing when includeBounce is false. An axis whose view is
	/// larger than the bounds size plus the margin is centred on the bounds instead.
	/// </summary>
	public Vector3 processToValidPosition(Vector3 pos, bool includeBounce = true) {
		var rect = calculateCameraBounds();
		var b = boundsBounceBy;
		if(!includeBounce) {
			b = Vector2.zero;
		}

		rect.center = pos;

		if(rect.min.x < bounds.min.x - b.x) {
			pos.x = bounds.min.x - b.x + rect.size.x / 2;
		} else if(rect.max.x > bounds.max.x + b.x) {
			pos.x = bounds.max.x + b.x - rect.size.x / 2;
		}

		if(rect.min.y < bounds.min.y - b.y) {
			pos.y = bounds.min.y - b.y + rect.size.y / 2;
		} else if(rect.max.y > bounds.max.y + b.y) {
			pos.y = bounds.max.y + b.y - rect.size.y / 2;
		}

		if(rect.size.x > bounds.size.x + b.x) {
			pos.x = bounds.center.x;
		}
		if(rect.size.y > bounds.size.y + b.y) {
			pos.y = bounds.center.y;
		}
		
		return pos;
	}
	
	/// <summary>
	/// Runs only after release. On each axis that overshoots on exactly one side, a spring step
	/// moves the camera directly by step × dt, and the step times bounciness is added to the
	/// inertia velocity, which is first damped by 1 - dampenVelocityOnBounce × dt.
	/// </summary>
	private void bounce(float dt) {

		if(respectBounds) {

			var rect = calculateCameraBounds();
			
			if(_touches.Count == 0) {
				Vector2 velocityStep = Vector2.zero;
				float velocityDampenStep = 1f;
				
				// check x bounds
				if(rect.max.x > bounds.max.x) {
					// A view that overshoots both edges of an axis, because it is larger than the
					// bounds, gets no spring on that axis.
					if(rect.min.x > bounds.min.x) {
						// Example: an edge 1 unit past the max with stiffness 0.85 gives a step of
						// -0.85. At dt 0.02 the camera moves -0.017 now, and -0.765 is added to
						// the velocity.
						velocityStep.x += ((bounds.max.x) - (rect.max.x)) * elasticityStiffness;
						velocityDampenStep = 1 - (dampenVelocityOnBounce * dt);
					}
				} else if(rect.min.x < bounds.min.x) {
					if(rect.max.x < bounds.max.x) {
						velocityStep.x += ((bounds.min.x) - (rect.min.x)) * elasticityStiffness;
						velocityDampenStep = 1 - (dampenVelocityOnBounce * dt);
					}
				}
				
				// check y bounds
				if(rect.max.y > bounds.max.y) {
					if(rect.min.y > bounds.min.y) {
						velocityStep.y += ((bounds.max.y) - (rect.max.y)) * elasticityStiffness;
						velocityDampenStep = 1 - (dampenVelocityOnBounce * dt);
					}
				} else if(rect.min.y < bounds.min.y) {
					if(rect.max.y < bounds.max.y) {
						velocityStep.y += ((bounds.min.y) - (rect.min.y)) * elasticityStiffness;
						velocityDampenStep = 1 - (dampenVelocityOnBounce * dt);
					}
				}
				
				_actualVelocity *= velocityDampenStep;
				_actualVelocity += velocityStep * bounciness;
				
				addToPosition(velocityStep * dt);

				// The ortho size eases back within limits: with zoomBounce 8 and dt 0.02, it
				// closes 16% of the gap each frame.
				var s = panZoomCamera.orthographicSize;
				if(s > maximumOrthoSize) {
					panZoomCamera.orthographicSize = Mathf.Lerp(s, maximumOrthoSize, dt * zoomBounce);
				} else if(s < minimumOrthoSize) {
					panZoomCamera.orthographicSize = Mathf.Lerp(s, minimumOrthoSize, dt * zoomBounce);
				}
			}
		}
	}

	public void zeroVelocity() {
		_actualVelocity = _velocity = Vector2.zero;
	}
	
	void Update() 
	{
		//ease actual velocity towards zero, by the step
		_actualVelocity = Vector2.Lerp(_actualVelocity, Vector2.zero, Time.deltaTime * stoppingSpeed);
		
		// With no fingers down, the inertia velocity moves the camera in world units per second.
		int numTouches = _touches.Count;
		if(numTouches == 0) {
			addToPosition(_actualVelocity * Time.deltaTime);
		} else {
			
			// Direction flags use a 0.5 dead band, so a finger held still, with no delta this
			// frame, also counts as a change and brakes the inertia.
			bool vLeft = _velocity.x > .5f;
			bool vRight = _velocity.x < -.5f;
			
			bool avLeft = _actualVelocity.x > .5f;
			bool avRight = _actualVelocity.x < -.5f;
			
			bool vUp = _velocity.y > .5f;
			bool vDown = _velocity.y < -.5f;
			
			bool avUp = _actualVelocity.y > .5f;
			bool avDown = _actualVelocity.y < -.5f;
			
			// quickly stop velocity move if we've changed direction
			if(vLeft != avLeft || vRight != avRight || vUp != avUp || vDown != avDown) {
				_actualVelocity = Vector2.Lerp(_actualVelocity, Vector2.zero, Time.deltaTime * 8);
			}
			
			// This frame's summed deltas are added to the velocity, scaled by accelerateFactor.
			_actualVelocity += _velocity * accelerateFactor;
			
			// reset velocity
			_velocity = Vector3.zero;			
		}
		
		//update the bounce
		if(respectBounds) {
			// Bounce runs after the inertia move, so its velocity change takes effect next frame;
			// the clamp then keeps the result within the bounce margins.
			bounce(Time.deltaTime);
			constrainBounds();
		}
	}

	/// <summary>
	/// Cancelled touches go to the ended handler so they leave the tracked list too. If no
	/// TouchManager exists at enable time, nothing is subscribed and touches are ignored.
	/// </summary>
	void OnEnable()
	{
		if (TouchManager.Instance != null) {
			TouchManager.Instance.TouchesBegan += touchesBeganDelegate;
			TouchManager.Instance.TouchesMoved += touchesMovedDelegate;
			TouchManager.Instance.TouchesEnded += touchesEndedDelegate;
			TouchManager.Instance.TouchesCancelled += touchesEndedDelegate;
		} else {
		}
	}
	
	/// <summary>
	/// Unsubscribes the same handlers, so a disabled controller no longer moves the camera.
	/// </summary>
	void OnDisable()
	{
		if (TouchManager.Instance != null) {
			TouchManager.Instance.TouchesBegan -= touchesBeganDelegate;
			TouchManager.Instance.TouchesMoved -= touchesMovedDelegate;
			TouchManager.Instance.TouchesEnded -= touchesEndedDelegate;
			TouchManager.Instance.TouchesCancelled -= touchesEndedDelegate;
		}
	}
	
	/// <summary>
	/// Draws the content bounds in red in the editor while the object is selected.
	/// </summary>
	void OnDrawGizmosSelected() {
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(bounds.center, bounds.size);
	}
}
