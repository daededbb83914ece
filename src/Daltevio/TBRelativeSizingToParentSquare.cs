/*
 * Keeps this object's world footprint square inside a possibly non-uniform parent. It recomputes
 * on Awake, on validate in the editor, and whenever the linked sizing component reports a size
 * change. It either only corrects one axis to match the other, or first sets one axis to a
 * fraction of the parent's local scale and then derives the other.
 */
using UnityEngine;

namespace Daltevio
{
	public class TBRelativeSizingToParentSquare : MonoBehaviour
	{
		[Header ("Link to any sizing element to get resize events, its size wont be used in calculations")]
		public TBRelativeSizing sizing;

		public bool dontScaleJustPreserveRatio;

		[Header ("Percent of parent Y scale (x is calculated by ratio)")]
		public float percent = 0.5f;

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
			Vector3 scale = transform.localScale;
			if (dontScaleJustPreserveRatio) {
				if (useYPercent) {
					// Multiplying by the inverse of the parent's lossy ratio cancels its stretch:
					// parent lossy (4,2) and local y 0.5 give x 0.25, so both world sizes are 1.
					scale.x = transform.localScale.y * (transform.parent.lossyScale.y / transform.parent.lossyScale.x);
				} else {
					scale.y = transform.localScale.x * (transform.parent.lossyScale.x / transform.parent.lossyScale.y);
				}
			} else {
				if (useYPercent) {
					scale.y = transform.parent.localScale.y * percent;
					scale.x = scale.y * (transform.parent.lossyScale.y / transform.parent.lossyScale.x);
				} else {
					scale.x = transform.parent.localScale.x * percent;
					scale.y = scale.x * (transform.parent.lossyScale.x / transform.parent.lossyScale.y);
				}
			}
			transform.localScale = scale;
		}

		void OnValidate ()
		{
			updateCalculations ();
		}
	}
}
