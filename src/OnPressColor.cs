/*
 * Tints the linked tray coloring while a press gesture is held, and reverts it on release.
 */
using UnityEngine;
using DG.Tweening;
using TouchScript.Gestures;

public class OnPressColor : MonoBehaviour {

	public TBTrayColorListener coloring;

	void OnPress(PressGesture gesture)
	{
		coloring.setToColor();
	}

	void OnRelease(ReleaseGesture gesture)
	{
		coloring.revertColor();
	}
}
