/*
 * Scales the object so its originalSize extent covers a fraction of the camera's visible world
 * area. It then raises OnSizeChange so that dependents such as positioners can follow. Nothing
 * happens while no camera is set.
 */
using UnityEngine;

namespace Daltevio
{
	public class TBRelativeSizing : TBRelativeAbstract
	{
		public delegate void TBRelativeSizingEvent (TBRelativeSizing sizing);
		public event TBRelativeSizingEvent OnSizeChange;
		
		[Header("Options")]
		public Vector2 originalSize = Vector2.one; //Represents the size asset in the editor.
		[Header("Size in percentage of camera width/height with offset in world cordinates")]
		public Vector2 percent = Vector2.one * 0.5f;
		public Vector2 offset = Vector2.zero;
		
		public bool ignoreHeight;
		public bool ignoreWidth;

		public override void updateOrientationChangedCalculations (TBOrientationChangeNotifier notifier)
		{
			updateCalculations();
		}
		
		public override void updateCameraChangedCalculations (TBCameraChangeNotifier notifier)
		{
			updateCalculations();
		}
		
		public virtual void updateCalculations ()
		{
            if(onCamera != null) {
                transform.localScale = CalculateScale();
                sizeChange();
            }
		}
		
		protected void sizeChange ()
		{
			if(OnSizeChange != null){
				OnSizeChange(this);
			}
		}
		
		protected virtual Vector3 CalculateScale ()
		{
			// Perserve the current scale, we only want to change, width, height, size
			var camSize = new Vector2();
			var scale = transform.localScale;
			
			//Get the current camera aspect ratio
			camSize.y = onCamera.orthographicSize * 2f;
			// Example: orthographic size 5 and aspect 1.5 give a 15x10 view. With percent
			// (0.5,0.5) and originalSize (1,1), the scale before the offset is (7.5,5).
			camSize.x = onCamera.aspect * camSize.y; 
			
			//Set the new scale
			if(!ignoreWidth){
				scale.x = camSize.x * percent.x / originalSize.x;
			}
			
			if(!ignoreHeight){
				scale.y = camSize.y * percent.y / originalSize.y;
			}
			
			// The offset is added to the scale, not to the position. Its z is 0, so the z scale is
			// kept.
			scale += (Vector3)offset;
			
			return scale;
		}
	}
}
