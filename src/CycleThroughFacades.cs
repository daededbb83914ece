/*
 * Shows one building facade at a time out of an array and swaps to the next with animation when
 * the current one is flung far enough. Each facade's TouchTransformBehavior reports the end of a
 * drag. A short drag tweens the facade back to center. A long one calls switchOutCurrent, which
 * throws the old facade off along the drag velocity plus gravity while shrinking it. It then grows
 * the next facade in with a bounce, pulses the New Facade audio variable, and raises
 * BuildingFacadeChanged once the grow finishes. The starting facade is chosen when the navigation
 * controller reports its floors are built.
 */
using UnityEngine;
using TouchScript.Gestures;
using DG.Tweening;

public class CycleThroughFacades : MonoBehaviour, IAudioVariable {

	public NavigationController navigationController;
	public GameObject[] facades;

	/// <summary>
	/// Stays null until registerAudioVariables runs, and while null no sound is pulsed.
	/// </summary>
	private AudioVariableInfo _newFacade;

	#region Animation
	[Header ("Animation")]
	public float maxFactorOfCameraSizeBeforeSnap = 0.8f;
	public float velocityMultiplier = 8f;
    public float animationResetDuration = 0.35f;
    public float animationInDuration = 0.8f;
    public float animationOutDuration = 1.2f;
    #endregion

    #region Order of facades
    [Header ("Order of facades")]
    public bool startOnRandomFacade = true;
    #endregion

    #region Delegates and Events
    /// <summary>
    /// byUser is true when the change came from a drag gesture.
    /// </summary>
    public delegate void BuildingFacadeChangedEvent (GameObject currentTop, bool byUser);
	public event BuildingFacadeChangedEvent BuildingFacadeChanged;
	#endregion

	private int _currentIndex;
	public int currentIndex {
		get {
			return _currentIndex;
		}
		// Hides the facade at the old index and shows the one at the new index. Values at or past
		// the array length wrap to 0, so incrementing from the last facade returns to the first.
		set {
			for (int i = 0; i < facades.Length; i++) {
				facades[_currentIndex].SetActive(false);
			}
			_currentIndex = value;
			if (_currentIndex >= facades.Length) {
				_currentIndex = 0;
			}
			facades[_currentIndex].SetActive(true);
		}
	}

	public void registerAudioVariables (AudioVariableMasterList master) {
		master.registerAudioVariable ("New Facade", ref _newFacade, 0);
	}

    void Awake () {
        for (int i = 0; i < facades.Length; i++) {
            // Every facade must have a TouchTransformBehavior in its children, hidden facades too. These
            // subscriptions are made once here and never removed.
            TouchTransformBehavior touch = facades[i].GetComponentInChildren<TouchTransformBehavior>(true);
            touch.TransformMoveTouchEnded += Touch_TransformMoveTouchEnded;
        }
    }

	void OnEnable () {
		if (navigationController) {
			navigationController.BuildingFloorsFinishedGenerating += NavigationController_BuildingFloorsFinishedGenerating;
		}
	}
	
	void OnDisable () {
		if (navigationController) {
			navigationController.BuildingFloorsFinishedGenerating -= NavigationController_BuildingFloorsFinishedGenerating;
		}
	}
	
	private void NavigationController_BuildingFloorsFinishedGenerating (NavigationController navigationController) {
		// A facade already active in the scene wins, the last one if several are active. In that
		// case _currentIndex is set directly, so nothing is toggled. Otherwise one is picked at
		// random (Random.Range's int upper bound is exclusive) or the first is used.
		bool foundADefault = false;
		for (int i = 0; i < facades.Length; i++) {
			if (facades[i].activeSelf) {
				_currentIndex = i;
				foundADefault = true;
			}
		}
		if (!foundADefault) {
            if (startOnRandomFacade) {
				currentIndex = Random.Range(0, facades.Length);
            } else {
                currentIndex = 0;
            }
		}
	}
	
	private void OnTap (TapGesture tapGesture) {
		nextFacade ();
	}
	
	public void nextFacade () {
		changeFacade (0, true);
	}
	
	private void changeFacade (int index, bool increment = false) {
		if (increment) {
			// Going through the property wraps the index and switches visibility at once, with no
			// animation.
			currentIndex++;
		} else {
			currentIndex = index;
		}
	}

	private void Touch_TransformMoveTouchEnded (TouchTransformBehavior behavior) {
		// Stops any remaining glide so the decision uses where the facade is now.
		behavior.cancelMomentum (false);
		// The threshold is camera size times the factor, compared against the sum of two squared
		// lengths. Example: size 5 and factor 0.8 give 4. A facade at local (1.5,0) with deltaToGo
		// (0.5,0) sums to 2.25 + 0.25 = 2.5, which is under 4, so it snaps back.
		float threshold = maxFactorOfCameraSizeBeforeSnap * Camera.main.orthographicSize;
		float distanceToZero = behavior.controllingTransform.localPosition.sqrMagnitude;
		distanceToZero += behavior.deltaToGo.sqrMagnitude;
		if (distanceToZero < threshold) {
			behavior.controllingTransform.DOLocalMove (Vector3.zero, animationResetDuration).SetEase (Ease.OutSine);
		} else {
			switchOutCurrent (behavior.deltaToGo * velocityMultiplier, 0, true);
		}
		// Cleared after its value has been used for the decision and the fling velocity.
		behavior.deltaToGo = Vector3.zero;
	}
	
	public void switchOutCurrent (Vector2 velocity, float spawnDelay = 0, bool byUser = false) {
		GameObject current = facades[_currentIndex];
		TouchTransformBehavior touch = current.GetComponentInChildren<TouchTransformBehavior> ();
        // The outgoing facade's touch is disabled during its exit tween so it cannot be dragged,
        // and it is re-enabled in the completion callback.
        touch.enabled = false;
		touch.controllingTransform.DOBlendableMoveBy (Vector3.right * velocity.x, animationOutDuration);
		touch.controllingTransform.DOBlendableMoveBy (Vector3.up * velocity.y, animationOutDuration);
		// Three blendable moves run together: the horizontal fling, the vertical fling, and a
		// gravity drop over animationOutDuration. With gravity (0,-9.81) and 1.2 s, the drop adds
		// 11.77 units downward.
		touch.controllingTransform.DOBlendableMoveBy (Physics2D.gravity * animationOutDuration, animationOutDuration);
		// When the shrink finishes, the facade is reset to the origin and full scale and then
		// hidden, ready for its next turn.
		touch.controllingTransform.DOScale (Vector3.one * 0.05f, animationOutDuration).OnComplete (delegate() {
			current.transform.localPosition = Vector3.zero;
			current.transform.localScale = Vector3.one;
			current.gameObject.SetActive (false);
            touch.enabled = true;
		});

		// The index advances and wraps at once rather than after the tween. The property is
		// bypassed so the outgoing facade stays visible while it flies off.
		_currentIndex++;
		_currentIndex = _currentIndex % (facades.Length);
		GameObject newFacade = facades[_currentIndex];
		newFacade.SetActive (true);
		if (_newFacade != null) {
			_newFacade.pulseValue (1);
		}

		// The incoming facade starts at 5% scale. The event fires only after its grow tween,
		// delayed by spawnDelay, completes.
		newFacade.transform.localScale = Vector3.one * 0.05f;
		newFacade.transform.DOScale (Vector3.one, animationInDuration).SetEase (Ease.OutBounce).OnComplete(delegate() {
			if (BuildingFacadeChanged != null) {
				BuildingFacadeChanged (newFacade, byUser);	
			}
		}).SetDelay (spawnDelay);
		
	}
}
