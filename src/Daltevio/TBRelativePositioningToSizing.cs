/*
 * Positions the object at a fraction of a TBRelativeSizing target's original size, mapped through
 * that target's transform, plus a world offset. It recalculates in Awake and whenever the target
 * raises OnSizeChange while this component is enabled. Without a target nothing moves.
 */
using UnityEngine;

namespace Daltevio
{
	public class TBRelativePositioningToSizing : MonoBehaviour {
		
		public TBRelativeSizing sizing;
		
		[Header("Position in percentage of camera width/height with offset in world cordinates")]
		public Vector2 percent = Vector2.one * 0.5f;
		public Vector2 offset = Vector2.zero;
		
		public bool ignoreWidth;
		public bool ignoreHeight;
		
		void Awake() 
		{
			updateCalculations();
		}
		
		void OnEnable() 
		{
			if(sizing != null) sizing.OnSizeChange += HandleOnSizeChange;
		}
		
		void OnDisable() 
		{
			if(sizing != null) sizing.OnSizeChange -= HandleOnSizeChange;
		}
		
		void HandleOnSizeChange (TBRelativeSizing sizing)
		{
			updateCalculations();
		}
		
		
		/** 
		 * Child classes can call in here, it's public so it can be run manually too
		 */
		public void updateCalculations ()
		{
			if(sizing != null) {
				// Example: originalSize (4,2) and percent (1,0.5) give the local point (4,1),
				// which TransformPoint then takes through the target's scale, rotation and
				// position. Percent 0 is the target's pivot.
				var pos = sizing.transform.TransformPoint(TBMath.multiplyComponents(sizing.originalSize, percent));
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
}
