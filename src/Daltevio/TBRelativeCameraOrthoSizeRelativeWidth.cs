/*
 * Keeps the long side of the screen spanning twice the configured portrait size in world units,
 * whichever way the device is held. Awake enables autorotation to all four orientations. Each time
 * a size is set, CameraSizeChanged is raised.
 */
using UnityEngine;

namespace Daltevio
{
	public class TBRelativeCameraOrthoSizeRelativeWidth : TBRelativeAbstract
	{
		public float iPadPortraitOrthoSize = 28;
		public float iPhonePortraitOrthoSize = 28;

        public delegate void CameraSizeChangedEvent();
		/// <summary>
		/// The empty default delegate lets the event be invoked without a null check.
		/// </summary>
		public event CameraSizeChangedEvent CameraSizeChanged = delegate {};

        bool _isIpad = true;
        protected override void Awake ()
        {
            base.Awake ();
			
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
			Screen.autorotateToPortrait = true;
			Screen.autorotateToPortraitUpsideDown = true;

            Screen.orientation = ScreenOrientation.AutoRotation;
			
			_isIpad = Core.IOSType == IOSType.iPad;
        }
		
		public override void updateOrientationChangedCalculations (TBOrientationChangeNotifier notifier)
		{
            //NOTE: Input.deviceOrientation is used instead of Screen.orientation,
            //because Screen.orientation will return LandscapeLeft/Right even when the device is is Portraitleft.
			
            //NOTE: Input.deviceOrientation will sometimes return DeviceOrientation.FaceUp and Unknown, when iPad is actually LandscapeLeft/Right
            //So am additionally checking if screen width > height, as proof of landscape mode.
            if( Input.deviceOrientation == DeviceOrientation.LandscapeLeft
             || Input.deviceOrientation == DeviceOrientation.LandscapeRight
             || (Input.deviceOrientation == DeviceOrientation.FaceUp
              || Input.deviceOrientation == DeviceOrientation.FaceDown
              || Input.deviceOrientation == DeviceOrientation.Unknown)
                && Screen.width > Screen.height)
            {
				float size;
				if(_isIpad){
					// Example: size 28 on a 2048x1536 screen gives 28*1536/2048 = 21. The visible
					// width is then 2*21*2048/1536 = 56, the same as the visible height in
					// portrait.
					size = iPadPortraitOrthoSize * Screen.height / Screen.width;
				} else {
					size = iPhonePortraitOrthoSize * Screen.height / Screen.width;
				}
				onCamera.orthographicSize = size;
                CameraSizeChanged();
            }
            else
            if( Input.deviceOrientation == DeviceOrientation.Portrait
             || Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown
             || (Input.deviceOrientation == DeviceOrientation.FaceUp
              || Input.deviceOrientation == DeviceOrientation.FaceDown
              || Input.deviceOrientation == DeviceOrientation.Unknown)
                && Screen.height > Screen.width)
            {
				float size;
				if(_isIpad){
					size = iPadPortraitOrthoSize;
				} else {
					size = iPhonePortraitOrthoSize;
				}
                onCamera.orthographicSize = size;
                CameraSizeChanged();
            }
		}
	}
}
