/*
 * Raises HandleMoved with itself on each pan callback, and identifier lets a shared listener tell
 * the handles apart.
 */
using UnityEngine;
using TouchScript.Gestures.Simple;


public class TouchMoveHandle : MonoBehaviour
{
	public int identifier;

	void OnPan (SimplePanGesture gesture)
	{
		if(HandleMoved != null)
		{
			HandleMoved(this);
		}
	}

	public delegate void HandleMovedEvent(TouchMoveHandle handle);
	public event HandleMovedEvent HandleMoved;
}
