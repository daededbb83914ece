/*
 * Receives the start, move and completion callbacks of a TouchScript SimplePanGesture pan.
 */
using TouchScript.Gestures.Simple;


public interface IOnTouchScriptPan {

	void OnPanStart(SimplePanGesture gesture);
	void OnPan (SimplePanGesture gesture);
	void OnPanComplete (SimplePanGesture gesture);
}
