/*
 * Invokes the inspector-assigned panStartEvent whenever OnPanStart is called. RequireComponent
 * makes Unity add a SimplePanGesture, and Awake warns if one is still missing.
 */
using UnityEngine;
using UnityEngine.Events;
using TouchScript.Gestures.Simple;

[RequireComponent(typeof(SimplePanGesture))]
public class PanStartSimpleAction : MonoBehaviour
{
	// Public variables
	public UnityEvent panStartEvent;
	
	public void Awake()
	{
		SimplePanGesture simplePanGesture = GetComponent<SimplePanGesture>();
		if (simplePanGesture == null)
		{
			Debug.LogWarning ("No Pan Gesture attached");
		}
	}
	
	// Invoked when a pan starts
	public virtual void OnPanStart(SimplePanGesture gesture)
	{
		if (panStartEvent != null) {
			panStartEvent.Invoke ();
		}
	}
}
