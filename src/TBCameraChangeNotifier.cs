/*
 * Watches one camera each LateUpdate. When its orthographic size, aspect or, optionally, transform
 * position differs from the last seen values, it raises the global and per-instance change events.
 * It also raises a separate global event when the aspect changes. The stored values are then
 * updated, so each change fires once. Enabling fires the global event so that listeners recompute.
 */
using UnityEngine;

public class TBCameraChangeNotifier : MonoBehaviour 
{
	public delegate void CameraChangeEvent(TBCameraChangeNotifier notifier);
	
	public static event CameraChangeEvent CameraChangedGlobal;
    public static event CameraChangeEvent CameraChangedAspectRatioGlobal;
	public event CameraChangeEvent CameraChanged;
	
	public bool monitorPositionChanges = true;
	
	public Camera onCamera;
	//NOTE: public just keeps it visible for debugging, shouldn't really be public
	[HideInInspector]
	public float oldOrthographicSize;
	
	protected Transform _transform;
	protected Vector3 _oldPosition;
    protected float _oldAspectRatio;
	
	void Awake()
	{
		if(onCamera == null){
			onCamera = Camera.main;
		}
		
		_transform = onCamera.transform;
	}
	
	void OnEnable()
	{
		if(CameraChangedGlobal != null){
			CameraChangedGlobal(this);
		}
	}
	
	void LateUpdate()
	{		
        // The stored values start at zero, so the first LateUpdate normally fires.
        if(oldOrthographicSize != onCamera.orthographicSize
           || (monitorPositionChanges && _oldPosition != _transform.position)
           || _oldAspectRatio != onCamera.aspect){
			
			if(CameraChangedGlobal != null){
				CameraChangedGlobal(this);
			}
			
			if(CameraChanged != null){
				CameraChanged(this);
			}

            // float.Epsilon is the smallest positive float, so any aspect difference raises the
            // aspect event.
            if(Mathf.Abs(_oldAspectRatio - onCamera.aspect) > float.Epsilon){
                if(CameraChangedAspectRatioGlobal != null){
                    CameraChangedAspectRatioGlobal(this);
                }
            }
			
			// Updated only after the events, so handlers still read the previous
			// oldOrthographicSize.
			oldOrthographicSize = onCamera.orthographicSize;
			_oldPosition = _transform.position;
            _oldAspectRatio = onCamera.aspect;
		}
	}
}
