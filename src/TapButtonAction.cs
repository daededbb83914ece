/*
 * Forwards a TouchScript tap to the UnityEvent set in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;
using TouchScript.Gestures;

public class TapButtonAction : MonoBehaviour
{
	public UnityEvent tapEvent;

	public void OnTap(TapGesture gesture)
	{
		if(tapEvent != null)
		{
			tapEvent.Invoke();
		}
	}
}
