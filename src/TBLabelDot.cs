/*
 * Shows the anchor dot at zero, half or full scale with a 0.35 s tween, and deactivates it once it
 * has shrunk to nothing. Setting the current mode again does nothing.
 */
using DG.Tweening;
using UnityEngine;

public class TBLabelDot : MonoBehaviour {
	public enum Mode {Invisible, HalfSize, FullSize};

	Mode _mode;
	public Mode mode {
		get {
			return _mode;
		}

		set {
			if (_mode != value) {
				_mode = value;

				transform.DOKill(false);
				if (_mode == Mode.Invisible) {
					transform.DOScale(Vector3.zero, 0.35f).OnComplete (delegate {
						gameObject.SetActive(false);
					});
				} else if (_mode == Mode.HalfSize) {

					gameObject.SetActive(true);
					transform.DOScale(Vector3.one * 0.5f, 0.35f);
				} else if (_mode == Mode.FullSize) {

					gameObject.SetActive(true);
					transform.DOScale(Vector3.one, 0.35f);
				}
			}
		}
	}
}
