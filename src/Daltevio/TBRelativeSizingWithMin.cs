/*
 * Applies the inherited scale calculation, then raises width and/or height to a floor when
 * enabled; e.g. a base x of 0.6 with minWidth 1 becomes 1.
 */
using UnityEngine;
using Daltevio;

namespace Daltevio
{
	public class TBRelativeSizingWithMin : TBRelativeSizing
	{
		[Header ("Options")]
		public bool useMinWidth;
		public bool useMinHeight;

		[Header ("Minimum scale")]
		public float minWidth = 1;
		public float minHeight = 1;

		protected override Vector3 CalculateScale ()
		{
			Vector3 scale = base.CalculateScale ();
			if (useMinWidth) {
				scale.x = Mathf.Max (scale.x, minWidth);
			}
			if (useMinHeight) {
				scale.y = Mathf.Max (scale.y, minHeight);
			}
			return scale;
		}
	}
}
