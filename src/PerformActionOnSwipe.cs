/*
 * Turns pan gestures into at most one left or right swipe action per pan. OnPan adds up
 * WorldDeltaPosition while _canStartGesture is set. Once the horizontal total reaches
 * PAN_THRESHOLD and exceeds the vertical total, it calls ActionOnSwipe with the direction given by
 * the sign of x. It then blocks further actions until OnPanComplete resets both the block and the
 * total.
 */
using UnityEngine;
using TouchScript.Gestures.Simple;

public interface IOnTouchScriptPan {
	void OnPanStart (SimplePanGesture gesture);
	void OnPan (SimplePanGesture gesture);
	void OnPanComplete (SimplePanGesture gesture);
}

public class PerformActionOnSwipe : MonoBehaviour, IOnTouchScriptPan {


	public enum SwipeDirection {
		Left,
		Right
	}

	protected SwipeDirection _directionComingFrom;
	/// <summary>
	/// Starts false, so OnPan ignores every pan until a subclass sets it to true.
	/// </summary>
	protected bool _canStartGesture = false;

	public float PAN_THRESHOLD = 1.5f;
	private Vector3 _scrollAmount = Vector3.zero;

	protected bool _canPerformAction = true;

	public virtual void OnPanStart(SimplePanGesture gesture) {}

	public virtual void OnPan(SimplePanGesture gesture) {
		if (_canStartGesture) {
			_scrollAmount += gesture.WorldDeltaPosition;
			// Example: a total of x -1.6 and y 0.3 passes, because 1.6 ≥ 1.5 and 1.6 > 0.3, and
			// the negative x yields Left.
			if (Mathf.Abs(_scrollAmount.x) >= PAN_THRESHOLD && Mathf.Abs (_scrollAmount.x) > Mathf.Abs (_scrollAmount.y) && _canPerformAction) {
				if (_scrollAmount.x < 0) {
					_directionComingFrom = SwipeDirection.Left;
				} else {
					_directionComingFrom = SwipeDirection.Right;
				}
				ActionOnSwipe (_directionComingFrom);
				// Blocks repeats within the same pan, even though _scrollAmount keeps growing.
				_canPerformAction = false;
			}
		}
	}

	public virtual void OnPanComplete(SimplePanGesture gesture) {
		_canPerformAction = true;
		_scrollAmount = Vector3.zero;
	}

	#region Overridable States
	protected virtual void ActionOnSwipe(SwipeDirection swipeDirection, bool isFromStart = false){}
	protected virtual void ActionOnPan(Vector3 worldDeltaPan){}
	protected virtual void resetPositions(){}
	#endregion
}
