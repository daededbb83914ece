/*
 * Scales this object from another sizing component's camera and percent, multiplying both
 * percentages together. It only updates when that component raises its size-change event while
 * this one is enabled.
 */
using UnityEngine;

namespace Daltevio
{
	public class TBRelativeSizingToSizing : MonoBehaviour
	{
		public TBRelativeSizing sizing;

		public bool ignoreHeight;
		public bool ignoreWidth;

		[Header ("Options")]
		public Vector2 originalSize = Vector2.one;

		[Header ("Position in percentage of camera width/height with offset in world cordinates")]
		public Vector2 percent = Vector2.one * 0.5f;
		public Vector2 offset = Vector2.zero;

		private void OnEnable ()
		{
			if (sizing != null) sizing.OnSizeChange += HandleOnSizeChange;
		}

		private void OnDisable ()
		{
			if (sizing != null) sizing.OnSizeChange -= HandleOnSizeChange;
		}

		private void HandleOnSizeChange (TBRelativeSizing sizing)
		{
			updateCalculations ();
		}

		public void updateCalculations ()
		{
			Vector2 size = new Vector2 ();
			if (sizing != null) {
				Vector3 scale = transform.localScale;
				size.y = sizing.onCamera.orthographicSize * 2;
				size.x = sizing.onCamera.aspect * size.y;
				if (!ignoreWidth) {
					// E.g. ortho size 5 and aspect 1.6 give 16 wide; percents 0.5 and 0.5 with
					// original width 1 give scale 4.
					scale.x = size.x * sizing.percent.x * percent.x / originalSize.x;
				}
				if (!ignoreHeight) {
					scale.y = size.y * sizing.percent.y * percent.y / originalSize.y;
				}
				scale += (Vector3)offset;
				transform.localScale = scale;
			}
		}
	}
}
