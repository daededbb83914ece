/*
 * On each static layer-enabled event, sets every non-null item to toEnable when the index matches
 * targetLayerIndex, otherwise to the opposite.
 */
using UnityEngine;

public class DisableEnableOnLayer : MonoBehaviour {

	[StateUUID]
	public int targetLayerIndex;
	public GameObject[] items;

	public bool toEnable=true;

	public void OnEnable () {
		BuildingLayer.BuildingLayerEnabled += new BuildingLayer.BuildingLayerEnabledEvent (HandleLayerEnabled);
	}

	public void OnDisable () {
		BuildingLayer.BuildingLayerEnabled -= new BuildingLayer.BuildingLayerEnabledEvent (HandleLayerEnabled);
	}

	void HandleLayerEnabled (int index) {
		// With toEnable false and target 2, layer 2 hides the items and any other layer shows
		// them.
		if (index == targetLayerIndex) {
			for (int i = 0; i < items.Length; i++) {
				// The activeSelf check skips SetActive calls that would change nothing.
				if (items[i]!=null && items[i].activeSelf != toEnable) {
					items [i].SetActive (toEnable);
				}
			}
		} else {
			for (int i = 0; i < items.Length; i++) {
				if (items[i]!=null && items[i].activeSelf == toEnable) {
					items [i].SetActive (!toEnable);
				}
			}
		}
	}
}
