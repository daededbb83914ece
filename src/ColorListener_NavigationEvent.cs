/*
 * While enabled, listens to static navigation requests and calls setToColor on colorListener when
 * the requested scene equals targetScene; the duration argument is ignored.
 */
using UnityEngine;

public class ColorListener_NavigationEvent : MonoBehaviour {

	[SceneString]
	public string targetScene;

	public TBTrayColorListener colorListener;

	public void OnEnable(){
		NavigationEvent.NavigationRequest += new NavigationEvent.NavigationRequestEvent (NavigationEvent_NavigationRequest);
	}

	public void OnDisable(){
		// Unsubscribing keeps the static event from calling disabled or destroyed listeners.
		NavigationEvent.NavigationRequest -= new NavigationEvent.NavigationRequestEvent (NavigationEvent_NavigationRequest);
	}

	void NavigationEvent_NavigationRequest (string navigateToScene, float duration){
		if (navigateToScene == targetScene && colorListener != null) {
			colorListener.setToColor ();
		} 
	}
}
