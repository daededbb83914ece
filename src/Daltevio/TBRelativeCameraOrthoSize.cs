/*
 * Sets the camera's orthographic size to one of four configured values. The value is chosen from
 * the device type, read once in Awake, and the current screen orientation.
 */
using UnityEngine;

namespace Daltevio
{
	public class TBRelativeCameraOrthoSize : TBRelativeAbstract
	{
		public float iPadPortraitOrthoSize = 18;
		public float iPadLandscapeOrthoSize = 18;
		public float iPhonePortraitOrthoSize = 18f;
		public float iPhoneLandscapeOrthoSize = 18f;

        bool _isIpad = true;
	
        protected override void Awake ()
        {
            base.Awake ();
			// Awake runs before OnEnable, so the first update already sees the real device type
			// and not the default of true.
			_isIpad = Core.IOSType == IOSType.iPad;
        }

	
		public override void updateOrientationChangedCalculations (TBOrientationChangeNotifier notifier)
		{
			var orientation = Screen.orientation;
			if( orientation == ScreenOrientation.LandscapeLeft
                || orientation == ScreenOrientation.LandscapeRight
                || orientation == ScreenOrientation.Landscape){
				onCamera.orthographicSize = _isIpad ? iPadLandscapeOrthoSize : iPhoneLandscapeOrthoSize;
			} else if( orientation == ScreenOrientation.Portrait
                      || orientation == ScreenOrientation.PortraitUpsideDown){
				onCamera.orthographicSize = _isIpad ? iPadPortraitOrthoSize : iPhonePortraitOrthoSize;
			}
		}
	}
}
