using UnityEngine;

/// <summary>
/// This script randomly turns on one of its child transforms when its Awake() function is run.
/// </summary>
public class TurnOnRandomChild : MonoBehaviour {
	void Awake () {
		int childCount = transform.childCount;
		if (childCount != 0) {
			for (int i = 0; i < childCount; i++) {
				transform.GetChild(i).gameObject.SetActive(false);
			}
			int random = Random.Range(0, childCount);
			transform.GetChild(random).gameObject.SetActive(true);
		}
	}
}
