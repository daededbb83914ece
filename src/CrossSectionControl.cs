using UnityEngine;
using DG.Tweening;
using Daltevio.TBFramework;
using Daltevio;

/// <summary>
/// Adds slider functionality for the cross section controller tray.
/// </summary>
/// 
[RequireComponent(typeof(TouchTransformBehavior))]
public class CrossSectionControl : MonoBehaviour, IAudioVariable
{
    #region Public Methods

    #region inspector

    /// <summary>
    /// A reference to the main camera.
    /// </summary>
    public Camera mainCamera;

    /// <summary>
    /// A reference to the UI camera.
    /// </summary>
    public Camera UICamera;

    /// <summary>
    /// A reference to the reveal scissor that contains the apartment/office rooms/etc.
    /// </summary>
    public TBRevealScissor revealScissor;

    /// <summary>
    /// A reference to the tray's slide and toggle logic.
    /// </summary>
    public TBTraySlideAndToggle trayToggle;

    /// <summary>
    /// Padding to prevent the thumb from having certain cutoff when used at extremes.
    /// </summary>
    public float leftPadding;

    /// <summary>
    /// Padding to prevent the thumb from having certain cutoff when used at extremes.
    /// </summary>
    public float rightPadding;

    /// <summary>
    /// A reference to the thumb fish.
    /// </summary>
    public InverseScaleByCamera thumb;

    /// <summary>
    /// Dampening applied to the touch delta when the thumb bounces back from an edge.
    /// </summary>
    public float bounceDampen = 0.9f;

    /// <summary>
    /// Camera slice for this building.
    /// </summary>
    public CONTENT_CameraSlice cameraSlice;
    #endregion


    #region events

    /// <summary>
    /// Called whenever a CrossSectionControl has its value changed.
    /// Specific delegate event handlers for each instance can be added. 
    /// </summary>
    public event CrossSectionControlValueEvent CrossSectionControlValueChanged;

    /// <summary>
    /// Called whenever any CrossSectionControl has its value changed.
    /// Specific to all intances of the object.
    /// </summary>
    public static event CrossSectionControlValueEvent CrossSectionControlValueChangedGlobal;

    #endregion

    #region methods

    /// <summary>
    /// Sets the Crosssectioncontrol object's scissor position and delgate events based on the new position.
    /// </summary>
    /// <param name="constrain">If set to <c>true</c> constrain whether the slider can exceed the scissor. Default to <c>true</c>.</param>
    /// <param name="animateConstraint">If set to <c>true</c> animate the movement of the scissor to be constrained. Defaults to <c>false</c>.</param>
    /// <param name="byUser">If set to <c>true</c> whether or not set programmatically or by the user. This is passed into the event callbacks. Defaults to <c>false</c>.</param>

    public void setScissorToThumb(bool constrain = true, bool animateConstraint = false, bool byUser = false)
    {
        // transform containing this script
        var selfTransform = transform;

        // calculate the world space offset for the scissor reveal
        // for some reason, the padding value is not enough to move the scissor reveal
        // so we'll calculate the additinoal world space to move the scissor amount to
        var trayWorldSpacePadding = _trayPadding * mainCamera.orthographicSize / UICamera.orthographicSize;

        var negativeOffset = Vector3.left * (trayWorldSpacePadding + leftPadding * thumb.invertedScale);
        var positiveOffset = Vector3.right * rightPadding * thumb.invertedScale;

        var negativePosition = selfTransform.position + negativeOffset;
        var positivePosition = selfTransform.position + positiveOffset;

        var left = mainCamera.WorldToViewportPoint(negativePosition).x;
        var right = mainCamera.WorldToViewportPoint(positivePosition).x;

        if (constrain)
        {
            // for dragging to the left
            if (left < 0)
            {
                left = 0;
                negativePosition.x = mainCamera.ViewportToWorldPoint(Vector3.right * left).x;

                if (animateConstraint)
                {
                    // animate back to constrained position
                    selfTransform.DOMove(negativePosition - negativeOffset, trayToggle.moveDuration)
                                 .OnUpdate(() =>
                    {
                        setScissorToThumb(false, false, false);
                    });
                }
                else
                {
                    // instantly snap back to constrained position
                    selfTransform.position = negativePosition - negativeOffset;

                    // the ball has been bounced back to this position, time to flip the delta direction
                    flipTouchDelta();
                }
            }
            // for dragging to the right
            else if (right > 1)
            {
                right = 1;
                positivePosition.x = mainCamera.ViewportToWorldPoint(Vector3.right * right).x;

                if (animateConstraint)
                {
                    // animate back to constrained position
                    selfTransform.DOMove(positivePosition - positiveOffset, trayToggle.moveDuration)
                                 .OnUpdate(() =>
                    {
                        setScissorToThumb(false, false, false);
                    });
                }
                else
                {
                    // instantly snap back to constrained position
                    selfTransform.position = positivePosition - positiveOffset;

                    // the ball has been bounced back to this constrained position time to flip the delta direction
                    flipTouchDelta();
                }

            }
        }

        // after the thumb (this transform) has been moved into the correct position,
        // move the scissor reveal to match it
        var scissorRight = mainCamera.WorldToViewportPoint(selfTransform.position).x;

        revealScissor.setScissor(scissorRight, 1);

        if (CrossSectionControlValueChanged != null)
            CrossSectionControlValueChanged(this, scissorRight, 1, byUser);

        if (CrossSectionControlValueChangedGlobal != null)
            CrossSectionControlValueChangedGlobal(this, scissorRight, 1, byUser);
    }

    void LateUpdate(){
        float right = mainCamera.WorldToViewportPoint(this.transform.position).x;
        UpdateZoom(right);
    }

    public void UpdateZoom(float right, bool forceUpdate=false){
        cameraSlice.Set(0, right);

        if(forceUpdate || mainCamera.orthographicSize != cameraSlice.SlaveCamera.orthographicSize || mainCamera.orthographicSize != revealScissor.slaveCamera.orthographicSize){
            // updates the camera slice in the center
            Camera slice = cameraSlice.SlaveCamera;
            float orthsize = mainCamera.orthographicSize;
            revealScissor.slaveCamera.orthographicSize = orthsize;
            slice.orthographicSize = orthsize;

            setScissorToThumb();

            if(gameObject.activeSelf)
            {
                cameraSlice.ScissorRight = revealScissor.scissorLeft;
                cameraSlice.Set();
            }
        }
    }

    /// <summary>
    /// Sets the thumb transform in place to match the scissor's position.
    /// </summary>
    /// <param name="byUser">If set to <c>true</c> it will pass whether it was done by user into the event handlers. Defaults to <c>false</c>.</param>
    public void setThumbToScissor(bool byUser = false)
    {
        setThumbToScissor(revealScissor.scissorLeft, byUser);
    }

    /// <summary>
    /// Sets the thumb transform in place to match the scissor's position.
    /// </summary>
    /// <param name="byUser">If set to <c>true</c> it will pass whether it was done by user into the event handlers. Defaults to <c>false</c>.</param>
    /// <param name="xViewportPosition">Set the x position at which the scissor's reveal occurs. Should be in Viewport space.</param>
    public void setThumbToScissor(float xViewportPosition, bool byUser = false)
    {
        var _mainCamera = Camera.main;

        revealScissor.scissorLeft = xViewportPosition;

        var left = _mainCamera.ViewportToWorldPoint(new Vector3(revealScissor.scissorLeft, 0, 0));

        transform.position = new Vector3(left.x, transform.position.y, transform.position.z);

        _prevPositionX = transform.position.x;

        if (CrossSectionControlValueChanged != null)
            CrossSectionControlValueChanged(this, revealScissor.scissorLeft, 1, byUser);

        if (CrossSectionControlValueChangedGlobal != null)
            CrossSectionControlValueChangedGlobal(this, revealScissor.scissorLeft, 1, byUser);
    }

    #endregion

    #endregion

    #region Unity Methods

    void Awake()
    {
        _touchTransformBehavior = GetComponent<TouchTransformBehavior>();
    }


    void Start()
    {
        TrayToggle_TrayMoved(trayToggle, trayToggle.isOpen, trayToggle.moveDuration);
    }


    void OnEnable()
    {
        _touchTransformBehavior.TransformMoved += TouchTransform_TransformMoved;
        _touchTransformBehavior.TransformMoveTouchEnded += TouchTransform_TransformMoveTouchEnded;
        _touchTransformBehavior.TransformMoveStarted += _touchTransformBehavior_TransformMoveStarted;

        trayToggle.TrayMoved += TrayToggle_TrayMoved;

        if (revealScissor.masterCamera.GetComponent<TBCameraChangeNotifier>() != null)
        {
            revealScissor.masterCamera.GetComponent<TBCameraChangeNotifier>().CameraChanged += Notifier_CameraChanged;
        }
            
        revealScissor.setScissor(revealScissor.scissorLeft, revealScissor.scissorRight);

        setThumbToScissor();
    }

    void _touchTransformBehavior_TransformMoveStarted(TouchTransformBehavior behavior)
    {
        _touchEnded = false;
    }


    void OnDisable()
    {
        cameraSlice.Set(0, 1);

        _touchTransformBehavior.TransformMoved -= TouchTransform_TransformMoved;
        _touchTransformBehavior.TransformMoveTouchEnded -= TouchTransform_TransformMoveTouchEnded;
        _touchTransformBehavior.TransformMoveStarted -= _touchTransformBehavior_TransformMoveStarted;

        trayToggle.TrayMoved -= TrayToggle_TrayMoved;

        if (revealScissor.masterCamera.GetComponent<TBCameraChangeNotifier>() != null)
        {
            revealScissor.masterCamera.GetComponent<TBCameraChangeNotifier>().CameraChanged -= Notifier_CameraChanged;
        }

        if (_sliderAudio != null)
        {
            _sliderAudio.setValue(0);
        }

        _prevPositionX = transform.position.x;
        _touchEnded = true;
    }

    void TouchTransform_TransformMoveTouchEnded(TouchTransformBehavior behavior)
    {
        if (_sliderAudio != null)
        {
            _sliderAudio.setValue(0);
        }

        _prevPositionX = transform.position.x;

        if(_prevPositionX < 0)
        {
            TBSchoolsController.stateChangeEvent("FormSlider_Closed");
        }
        else
        {
            TBSchoolsController.stateChangeEvent("FormSlider_Open");
        }

        _touchEnded = true;
    }

    void TrayToggle_TrayMoved(TBTraySlideAndToggle logic, bool open, float duration)
    {
        float _totalSlideDistance = Mathf.Abs(logic.offsetOpen - logic.offsetClosed);

        if (open)
        {
            _trayPadding = _totalSlideDistance;
        }
        else
        {
            _trayPadding = 0;
        }

        // deliberately set byUser to false, so that the parent script does not emit signals, which is not desired
        setScissorToThumb(true, true, false);
    }


    void Notifier_CameraChanged(TBCameraChangeNotifier notifier)
    {
    }


    void TouchTransform_TransformMoved(TouchTransformBehavior behavior)
    {
        setScissorToThumb( true, false, true);

        float distanceMoved = Mathf.Abs(transform.position.x - _prevPositionX);
        float estimatedSpeedMoved = distanceMoved / Time.deltaTime;

        if (_sliderAudio != null)
        {
            _sliderAudio.setValue(estimatedSpeedMoved);
        }

        _prevPositionX = transform.position.x;
    }

    public void Update()
    {
        if(_touchEnded)
        {
            float distanceMoved = Mathf.Abs(transform.position.x - _prevPositionX);
            float estimatedSpeedMoved = distanceMoved / Time.deltaTime;

            if (estimatedSpeedMoved < 0.0001f || distanceMoved == 0)
            {
                if (_sliderAudio != null)
                {
                    _sliderAudio.setValue(0);
                }
            }
        }
    }
    #endregion

    #region iAudioVariable

    public void registerAudioVariables(AudioVariableMasterList master) {
        master.registerAudioVariable("Slider", ref _sliderAudio, 0);
    }

    #endregion iAudioVariable

	#region Events

	public delegate void CrossSectionControlValueEvent(CrossSectionControl control, float left, float right, bool byUser);

	#endregion

	#region Private Properties

    private TouchTransformBehavior _touchTransformBehavior;
    private float _trayPadding;
    private AudioVariableInfo _sliderAudio = null;
    private float _prevPositionX = 0;
   

    private bool _touchEnded = false;

    #endregion

    #region Private Methods

    /// <summary>
    /// Flips direction of user's touch delta before releasing (used for bouncing the control back into position).
    /// </summary>
    private void flipTouchDelta()
	{
        Vector3 deltaDampened = _touchTransformBehavior.deltaToGo * bounceDampen;
        deltaDampened.x *= -1;
		_touchTransformBehavior.deltaToGo = deltaDampened;
	}

	#endregion
}
