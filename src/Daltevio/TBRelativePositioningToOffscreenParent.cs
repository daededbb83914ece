/*
 * Viewport placement offset by the parent's world position, which is removed before the base
 * calculation and added back after it.
 */
using UnityEngine;

namespace Daltevio
{
	public class TBRelativePositioningToOffscreenParent : TBRelativePositioning 
	{	
		public override void updateCalculations()
		{
			transform.position -= transform.parent.position;
			base.updateCalculations();
			transform.position += transform.parent.position;
		}
	}
}
