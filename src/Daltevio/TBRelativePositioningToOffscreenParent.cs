using UnityEngine;

namespace Daltevio
{
	public class TBRelativePositioningToOffscreenParent : TBRelativePositioning 
	{	
		public override void updateCalculations()
		{
			base.updateCalculations();
			transform.position += transform.parent.position;
		}
	}
}
