/*
 * Enables the sibling SimplePanGesture only while the current state equals canInteractInState and
 * this component is enabled. State changes are heard from Awake to OnDestroy, so a disabled
 * instance still gets them, and enable and disable recheck against the shared manager's current
 * state.
 */
using UnityEngine;
using TouchScript.Gestures.Simple;
using TouchScript.Gestures;

public class TopperGestureController : MonoBehaviour {
	[StateUUIDAttribute]
	public int canInteractInState = 0;

	void Awake () {
		StateBehaviorManager.StateChanged += StateBehaviorManager_StateChanged;
	}

	void OnDestroy () {
		StateBehaviorManager.StateChanged -= StateBehaviorManager_StateChanged;
	}

	void OnEnable() {
		if (StateBehaviorManager.sharedInstance != null) {
			check(StateBehaviorManager.sharedInstance.currentStateUUID);
		}
	}

	void OnDisable() {
		if (StateBehaviorManager.sharedInstance != null) {
			check(StateBehaviorManager.sharedInstance.currentStateUUID);
		}
	}

	void StateBehaviorManager_StateChanged (int newStateUUID, int oldStateUUID)
	{
		check(newStateUUID);
	}

	void check (int newStateUUID) {
		bool state = newStateUUID == canInteractInState && this.enabled;
		SimplePanGesture pan = GetComponent<SimplePanGesture>();
		pan.enabled = state;
	}
}
