/*
 * Implements the pan interface and an OnTap method with empty bodies, so every call does nothing.
 */
using UnityEngine;
using TouchScript.Gestures.Simple;

public class TouchDebugLog : MonoBehaviour, IOnTouchScriptPan {

	public void OnPanStart (SimplePanGesture gesture)
	{
	}

	public void OnPan (SimplePanGesture gesture)
	{
	}

	public void OnPanComplete (SimplePanGesture gesture)
	{
	}

	public void OnTap() {
	}
}
