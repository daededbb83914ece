using UnityEngine;
using Daltevio;

namespace Daltevio
{
	/// <summary>
	/// Makes this object uniformly scaled from one axis of a linked sizing component's camera view.
	/// It recomputes on Awake, on validate and on that component's size-change events. The chosen
	/// axis follows the chained-percent formula of the non-square variant, and the other axis
	/// copies it.
	/// </summary>
	public class TBRelativeSizingToSizingSquare : MonoBehaviour
	{
		public TBRelativeSizing sizing;

		[Header ("Options")]
		public Vector2 originalSize = Vector2.one;

		[Header ("Scale in percentage of camera width/height. Use Y only, x is calculated by ratio")]
		public Vector2 percent = Vector2.one * 0.5f;
		public Vector2 offset = Vector2.zero;

		[Header ("If true, uses Y percent for calculations and X is relative to Y (ignoring percent.y). If false, Y is relative to X")]
		public bool useYPercent = true;

		private void Awake ()
		{
			updateCalculations ();
		}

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
			// Returns without changing scale when the link or its camera is missing, so Awake and
			// OnValidate do not fail on an unset reference.
			if (sizing == null || sizing.onCamera == null) {
				return;
			}

			Vector2 size = new Vector2 ();
			if (sizing != null) {
				Vector3 scale = transform.localScale;
				size.y = sizing.onCamera.orthographicSize * 2;
				size.x = sizing.onCamera.aspect * size.y;
				if (useYPercent) {
					scale.y = size.y * sizing.percent.y * percent.y / originalSize.y;
					scale.x = scale.y;
				} else {
					scale.x = size.x * sizing.percent.x * percent.x / originalSize.x;
					scale.y = scale.x;
				}
				scale += (Vector3)offset;
				transform.localScale = scale;
			}
		}

		void OnValidate ()
		{
			updateCalculations ();
		}
	}
}
