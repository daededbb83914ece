/*
 * Animates a three-slice line between collapsed and extended by tweening its right piece's local x
 * over 0.5 seconds. The slices are recalculated on every tween update. setLine aims the line and
 * records its extended length. The dirty flag makes the next mode assignment tween even if the
 * mode is unchanged.
 */
using UnityEngine;
using DG.Tweening;
using Daltevio;

public class TBLabelLine : MonoBehaviour
{
	public enum Mode {Invisible, Extended};
	public Slice3Horizontal line;
	
	private bool _dirty;
	private Mode _mode = Mode.Extended;
	private Tweener _tweener;
	private float _extendedX;
	
	public Mode mode {
		get {return _mode;}
		set {
			if(_mode != value || _dirty){
				_mode = value;
				_dirty = false;
				var t = line.right.transform;
				// Kills any running tween on the right piece before starting the next one.
				t.DOKill();
				if(_mode == Mode.Invisible){
					_tweener = t.DOLocalMoveX(0, 0.5f)
						.OnUpdate(delegate {
							line.calculateScalesAndPositions();
						})
						.OnComplete(delegate {
							// The line is hidden only once the collapse ends, while Extended
							// activates it immediately.
							line.gameObject.SetActive(false);
							_tweener = null;
						});
				} else if (_mode == Mode.Extended){
					_tweener = line.right.transform.DOLocalMoveX(_extendedX, 0.5f)
						.OnUpdate(delegate {
							line.calculateScalesAndPositions();
						})
						.OnComplete(delegate {
							_tweener = null;
						});
					line.gameObject.SetActive(true);
				}
			}
		}
	}
	
	public bool isAnimating() {
		return _tweener != null;
	}
	
	public void setLine(Vector3 worldAnchor, Vector3 delta, bool animate = true) {
		transform.position = worldAnchor;
		var angle = TBMath.angleOfVector((Vector2)delta);
		line.transform.rotation = Quaternion.Euler(0, 0, angle);
		// The x of delta in the line's local space after the rotation above, so the rotation must
		// be set first.
		_extendedX = line.transform.InverseTransformPoint(line.transform.ParentTransformPoint(delta)).x;
		if(!animate){
			// Jumps straight to the length. _dirty is still set, so the next mode assignment
			// tweens again.
			line.right.transform.SetLocalPositionX(_extendedX);
			line.calculateScalesAndPositions();
		}
		_dirty = true;
	}
}
