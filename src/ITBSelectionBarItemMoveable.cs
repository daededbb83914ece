/*
 * Pan callbacks for dragging a selection-bar item at start, on each move and on completion; each
 * receives the gesture plus the source and destination cameras.
 */
using TouchScript.Gestures.Simple;
using UnityEngine;

public interface ITBSelectionBarItemMoveable
{
	void SelectionBarOnPanStart(SimplePanGesture gesture, Camera fromCamera, Camera toCamera);
	void SelectionBarOnPan(SimplePanGesture gesture, Camera fromCamera, Camera toCamera);
	void SelectionBarOnPanComplete(SimplePanGesture gesture, Camera fromCamera, Camera toCamera);
}
