/*
 * Places the object at a fraction of the camera viewport plus a world offset, on each axis
 * independently. Recalculates on camera and orientation changes.
 */
using UnityEngine;

namespace Daltevio
{
	public class TBRelativePositioning : TBRelativeAbstract
	{
		[Header("Position in percentage of camera width/height with offset in world cordinates")]
		public Vector2 percent = Vector2.one * 0.5f;
		public Vector2 offset = Vector2.zero;
				
		public bool ignoreWidth;
		public bool ignoreHeight;
		
		public override void updateOrientationChangedCalculations (TBOrientationChangeNotifier notifier)
		{
			updateCalculations();
			// The base hook is empty in the shown base class.
			base.updateOrientationChangedCalculations(notifier);
		}

		public override void updateCameraChangedCalculations (TBCameraChangeNotifier notifier) {
			updateCalculations();
			base.updateCameraChangedCalculations(notifier);
		}
		
		/** 
		 * Child classes can call in here, it's public so it can be run manually too
		 */
		public virtual void updateCalculations ()
		{
			// Example: an orthographic camera at the origin with size 5 and aspect 2, percent
			// (1,0.5) and offset (-1,0) gives x = 10 - 1 = 9 and y = 0. The z position is kept
			// from the current position.
			var pos = onCamera.ViewportToWorldPoint(percent);
			var localPos = transform.position;
			if(!ignoreWidth){
				localPos.x = pos.x + offset.x;
			}
			if(!ignoreHeight){
				localPos.y = pos.y + offset.y;
			}
			transform.position = localPos;	
		}
	}
}
