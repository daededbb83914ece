/*
 * Calls load on the TBLoadScene component of the same object when tapped; the component is looked
 * up once in Start.
 */
using UnityEngine;
using TouchScript.Gestures;

public class LoadSceneOnTap : MonoBehaviour {

	private TBLoadScene _loadScene;

	private void Start () {
		_loadScene = GetComponent<TBLoadScene> ();
	}

	public void OnTap (TapGesture gesture) {
		_loadScene.load ();
	}
}
