/*
 * Picks one of four stored position and scale pairs for this transform from the screen's
 * width-to-height ratio. When enabled, it multiplies that pair by the camera's current
 * orthographic size divided by a base size. Camera changes and orientation changes both run the
 * same recalculation.
 */
using UnityEngine;

namespace Daltevio
{
	public class TBDualPosAndSizing : TBRelativeAbstract 
	{
		public Vector3 PositionLandscape;
		public Vector3 PositionPortrait16_9;
        public Vector3 PositionPortrait4_3;
        public Vector3 PositionPortrait3_2;
		public Vector3 ScaleLandscape;
		public Vector3 ScalePortrait16_9;
        public Vector3 ScalePortrait4_3;
        public Vector3 ScalePortrait3_2;

		/// <summary>
		/// Divisors for the camera-size factor. For example, with orthographic size 14 and the
		/// portrait base of 28, the stored portrait values are halved.
		/// </summary>
		public float baseCameraSizePortrait = 28;
		public float baseCameraSizeLandscape = 18;
		
		public bool doRobCalc = true;
		
		public override void updateOrientationChangedCalculations (TBOrientationChangeNotifier notifier)
		{
			UpdateCalculations();
		}
		
		public override void updateCameraChangedCalculations (TBCameraChangeNotifier notifier)
		{
			UpdateCalculations();
		}
		
		
		private void UpdateCalculations ()
		{
            var screenSize =  new Vector2(Screen.width, Screen.height);
            // Example: 1080x1920 gives 0.5625, below 0.57, so the 16:9 pair is used. 640x960 gives
            // 0.667, so the 3:2 pair is used. 768x1024 gives 0.75, so the 4:3 pair is used. A
            // square screen (exactly 1) fails the strict landscape test and also lands in the 4:3
            // branch.
            var screenAspect = screenSize.x / screenSize.y; 
			
			if(screenAspect > 1f) {

				// Landscape rule
				var robAdjust = 1f; 
				// Without a camera, or with doRobCalc off, the factor stays 1 and the stored
				// values are applied unchanged.
				if(onCamera != null && doRobCalc){
					robAdjust = onCamera.orthographicSize / baseCameraSizeLandscape;
				}
				transform.localScale = ScaleLandscape * robAdjust;
				transform.localPosition = PositionLandscape * robAdjust;
				
			} else if( screenAspect < .57f){

                // 16:9 rule
				// Portrait rule
				var robAdjust = 1f;
				if(onCamera != null && doRobCalc){
					robAdjust = onCamera.orthographicSize / baseCameraSizePortrait;
				}
				transform.localScale = ScalePortrait16_9 * robAdjust;
				transform.localPosition = PositionPortrait16_9 * robAdjust;

            } else if( screenAspect < .70f){
				
                // 3:2 rule
                // Portrait rule
                var robAdjust = 1f;
                if(onCamera != null && doRobCalc){
                    robAdjust = onCamera.orthographicSize / baseCameraSizePortrait;
                }
                transform.localScale = ScalePortrait3_2 * robAdjust;
                transform.localPosition = PositionPortrait3_2 * robAdjust;
				
            } else {
				// 4:3 rule or higher

				// Portrait rule
				var robAdjust = 1f;
				if(onCamera != null && doRobCalc){
					robAdjust = onCamera.orthographicSize / baseCameraSizePortrait;
				}
                transform.localScale = ScalePortrait4_3 * robAdjust;
                transform.localPosition = PositionPortrait4_3 * robAdjust;
			}
			
		}
	}
}
