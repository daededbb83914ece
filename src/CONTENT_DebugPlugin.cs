/*
 * Shows the plugin's stored preference string for "key" in this object's Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class CONTENT_DebugPlugin : MonoBehaviour {

	// Use this for initialization
	void Start () {
		var txt = GetComponent <Text>();
		txt.text = "key: " + MyPlugin.getPreferenceString("key");
	}
}
