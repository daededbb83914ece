/*
 * Each LateUpdate compares the device orientation and screen size with the last seen values and
 * raises OrientationChanged once per change. The stored values start at their defaults, so the
 * first frame normally fires.
 */
using UnityEngine;

public class TBOrientationChangeNotifier : MonoBehaviour
{
	public delegate void OrientationChangeEvent(TBOrientationChangeNotifier notifier);

	public static event OrientationChangeEvent OrientationChanged;
	
	protected DeviceOrientation _oldOrientation;
	protected int _oldWidth, _oldHeight;
	
	void LateUpdate()
	{
		if(_oldOrientation != Input.deviceOrientation ||
           _oldWidth != Screen.width ||
           _oldHeight != Screen.height) {
			
			if(OrientationChanged != null){
				OrientationChanged(this);
			}
			
			_oldOrientation = Input.deviceOrientation;
			_oldWidth = Screen.width;
			_oldHeight = Screen.height;
		}
	}
}
