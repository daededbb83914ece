/*
 * While enabled, routes PersistentBehaviour's back-button event to navigationEvent when assigned,
 * otherwise to backButtonLoader, and ignores it when neither is set.
 */
using UnityEngine;
using Daltevio;

public class PersistentBehaviorBackButton : MonoBehaviour {
	[Header("Preferrably use NavigationEvent if available")]
	public NavigationEvent navigationEvent;

	[Header("OR use loader directly")]
	public TBLoadScene backButtonLoader;

	void OnEnable () {
		PersistentBehaviour.PersistentBehaviourBackButtonPressed += PersistentBehaviour_PersistentBehaviourBackButtonPressed;
	}

	void OnDisable () {
		PersistentBehaviour.PersistentBehaviourBackButtonPressed -= PersistentBehaviour_PersistentBehaviourBackButtonPressed;
	}

	void PersistentBehaviour_PersistentBehaviourBackButtonPressed (PersistentBehaviour behavior)
	{
		if (navigationEvent != null) {
			navigationEvent.navigationRequest();
		} else if (backButtonLoader != null) {
			backButtonLoader.load();
		}
	}
}
