/*
 * Turns camera zoom into a level-of-detail value: on each global camera change it maps the
 * orthographic size onto 0..1 between the pan-zoom controller's limits, passes it through
 * globalLODCurve, raises the static LODChanged event and stores the result in a static value
 * shared by all instances. With forceUseMostDetailed there is no subscription and the stored value
 * is fixed at 0.01.
 */
using UnityEngine;

public class LevelOfDetailManager : MonoBehaviour
{
    public delegate void LODChangedEvent(float normalizedCameraSize );
    public static event LODChangedEvent LODChanged;

    
    [Header("Alway use most detailed")]
    public bool forceUseMostDetailed = false;

    [Header("Leave empty if no dynamic LOD. i.e. CloseUp")]
    public TBPanZoomController panZoomController;

    [Header("Camera zoom going through this curve before event is fired")]
    public AnimationCurve globalLODCurve;

    /// <summary>
    /// Static, so the last instance to handle a change sets it for all readers.
    /// </summary>
    private static float _currentNormalizedCamSize = 0;
    public static float currentNormalizedCamSize{
        get { return _currentNormalizedCamSize; }
    }

    float _minCamSize;
    float _maxCamSize;
    bool _isLODEnabled = true;


    void Awake()
    {
        _isLODEnabled = shouldEnableLOD();

        // The limits are read again on every change, so this is only an initial copy.
        if(_isLODEnabled && panZoomController != null)
        {
            _minCamSize = panZoomController.minimumOrthoSize;
            _maxCamSize = panZoomController.maximumOrthoSize;            
        }

        if (forceUseMostDetailed)
             _currentNormalizedCamSize = 0.01f;
    }
    bool shouldEnableLOD()
    {
        if (forceUseMostDetailed)
        {
            return false;
        }

        return true;
    }

    public void OnEnable()
    {
        // Subscribes only when LOD is on, matching OnDisable.
        if (_isLODEnabled)
        {
            TBCameraChangeNotifier.CameraChangedGlobal += TBCameraChangeNotifier_CameraChangedGlobal;
        }
    }

    public void OnDisable()
    {
        if (_isLODEnabled)
        {
            TBCameraChangeNotifier.CameraChangedGlobal -= TBCameraChangeNotifier_CameraChangedGlobal;
        }
    }


    private void TBCameraChangeNotifier_CameraChangedGlobal(TBCameraChangeNotifier notifier)
    {
        if (panZoomController == null)
            return;

        float currentCamSize = notifier.onCamera.orthographicSize;
        _minCamSize = panZoomController.minimumOrthoSize;
        _maxCamSize = panZoomController.maximumOrthoSize;


        //Gets the normalized cam size (0 to 1)
        float normalizedCamSize = currentCamSize.Remap(_minCamSize, _maxCamSize, 0, 1);


        float curveAppliedLOD = globalLODCurve.Evaluate(normalizedCamSize);

        // Listeners run before the stored value updates, so reading currentNormalizedCamSize
        // inside them gives the previous value.
        if (LODChanged != null)
        {
            LODChanged(curveAppliedLOD);
        }
        _currentNormalizedCamSize = curveAppliedLOD;
    }

}
