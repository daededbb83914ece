/*
 * Shows its listed objects only while the current state's UUID equals the chosen one, or only
 * while it does not when inverted. OnEnable applies the current state at once, so the objects are
 * correct before any change event arrives.
 */
using UnityEngine;

public class StateVisibility : MonoBehaviour {

	[StateUUID]
	public int state;
	public bool invert;
	public GameObject[] toggleVisible;

	void OnEnable () {
		if (StateBehaviorManager.sharedInstance != null) {
			StateBehaviorManager.StateChanged += StateBehaviorManager_StateChanged;
			StateBehaviorManager_StateChanged (StateBehaviorManager.sharedInstance.currentStateUUID, 0);
		}
	}

	void OnDisable () {
		if (StateBehaviorManager.sharedInstance != null) {
			StateBehaviorManager.StateChanged -= StateBehaviorManager_StateChanged;
		}
	}

	void StateBehaviorManager_StateChanged (int newStateUUID, int oldStateUUID) {
		bool  b = newStateUUID == state;
		if (invert) b = !b;
		for (int i = 0; toggleVisible != null && i < toggleVisible.Length; i++) {
			if (toggleVisible[i] != null)
				toggleVisible [i].SetActive (b);
		}
	}
}
