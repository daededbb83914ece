/*
 * Turns touch gestures on an item into selection requests raised through static events. A listener
 * decides and then calls select or unselect, which enable or disable dragging via
 * TouchTransformBehavior, swap the selected and unselected state objects, and raise instance and
 * global notifications. A press asks to unselect every other item, a tap or long press asks to
 * select this one, and a tap also raises the tapped events. Disabling the item asks for it to be
 * unselected.
 */
using UnityEngine;
using System;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;

[RequireComponent (typeof (SimplePanGesture))]
[RequireComponent (typeof (TapGesture))]
[RequireComponent (typeof (LongPressGesture))]
[RequireComponent (typeof (TouchTransformBehavior))]
[RequireComponent (typeof (PressGesture))]
public class TouchItemSelectionBehavior : MonoBehaviour, ITBSelectionBarItemMoveable
{
	public delegate void TouchItemSelectionEvent (TouchItemSelectionBehavior behavior);
	public delegate void TouchItemSelectionRequestEvent (TouchItemSelectionBehavior behavior);

	public static event TouchItemSelectionRequestEvent TouchItemSelectionRequest;
	public static event TouchItemSelectionRequestEvent TouchItemUnselectRequest;
	public static event TouchItemSelectionRequestEvent TouchItemUnselectAllRequest;
	public static event TouchItemSelectionRequestEvent TouchItemUnselectAllButThisRequest;

	public event TouchItemSelectionRequestEvent TouchItemSelected;
	public static event TouchItemSelectionRequestEvent TouchItemSelectedGlobal;

	public event TouchItemSelectionRequestEvent TouchItemUnselected;
	public static event TouchItemSelectionRequestEvent TouchItemUnselectedGlobal;

	public event TouchItemSelectionRequestEvent TouchItemTapped;
	public static event TouchItemSelectionRequestEvent TouchItemTappedGlobal;

	public GameObject[] selectedStateObjects;
	public GameObject[] unselectedStateObjects;

	private TouchTransformBehavior _touchBehavior;

	void Awake ()
	{
		_touchBehavior = GetComponent<TouchTransformBehavior> ();
	}

	void OnEnable ()
	{
	}

	void OnDisable ()
	{
		// Raises the unselect request so a listener can release this item; it does not call
		// unselect itself.
		requestUnselect ();
	}

	public void requestSelect()
	{
		if (TouchItemSelectionRequest != null)
			TouchItemSelectionRequest (this);
	}

	public void requestUnselect()
	{
		if (TouchItemUnselectRequest != null)
			TouchItemUnselectRequest (this);
	}

	void OnPress (PressGesture gesture)
	{
		// Raised on first contact, before a tap or long press is recognised, so other items drop
		// their selection as soon as this one is touched.
		if (TouchItemUnselectAllButThisRequest != null)
			TouchItemUnselectAllButThisRequest (this);
	}

	void OnTap (TapGesture gesture)
	{
		requestSelect ();

		if (TouchItemTapped != null)
			TouchItemTapped (this);

		if (TouchItemTappedGlobal != null)
			TouchItemTappedGlobal (this);
	}

	void OnLongPress (LongPressGesture gesture)
	{
		requestSelect ();
	}

	public virtual void select ()
	{
		_touchBehavior.enabled = true;

		for (int i = 0; selectedStateObjects != null && i < selectedStateObjects.Length; i++) {
			selectedStateObjects[i].SetActive (true);
		}

		for (int i = 0; unselectedStateObjects != null && i < unselectedStateObjects.Length; i++) {
			unselectedStateObjects [i].SetActive (false);
		}

		if (TouchItemSelected != null)
			TouchItemSelected (this);

		if (TouchItemSelectedGlobal != null)
			TouchItemSelectedGlobal (this);
	}

	public virtual bool unselect()
	{
		// Refuses while the item is being dragged and returns false, leaving it selected, so
		// callers must check the result.
		if (_touchBehavior.isPanning)
			return false;

		_touchBehavior.enabled = false;

		for (int i = 0; selectedStateObjects != null && i < selectedStateObjects.Length; i++) {
			selectedStateObjects[i].SetActive (false);
		}
		
		for (int i = 0; unselectedStateObjects != null && i < unselectedStateObjects.Length; i++) {
			unselectedStateObjects [i].SetActive (true);
		}

		if (TouchItemUnselected != null)
			TouchItemUnselected (this);
		
		if (TouchItemUnselectedGlobal != null)
			TouchItemUnselectedGlobal (this);

		return true;
	}

	/// <summary>
	/// Dragging the item from the selection bar also requests selection.
	/// </summary>
	public void SelectionBarOnPanStart (SimplePanGesture gesture, Camera fromCamera, Camera toCamera)
	{
		requestSelect ();
	}

	public void SelectionBarOnPan (SimplePanGesture gesture, Camera fromCamera, Camera toCamera)
	{
	}

	public void SelectionBarOnPanComplete (SimplePanGesture gesture, Camera fromCamera, Camera toCamera)
	{
	}

	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor, so the gestures are
	/// configured there rather than at runtime.
	/// </summary>
	public void Reset ()
	{
		SetUpGestures ();
	}

	private void SetUpGestures () {
		var pan = GameObjectExtended.GetOrAddComponent<SimplePanGesture>(gameObject);
		var press = GameObjectExtended.GetOrAddComponent<PressGesture>(gameObject);
		var longPress = GameObjectExtended.GetOrAddComponent<LongPressGesture>(gameObject);
		var tap = GameObjectExtended.GetOrAddComponent <TapGesture>(gameObject);
		var trans = GameObjectExtended.GetOrAddComponent<TouchTransformBehavior>(gameObject);
		
		// SendMessage delivery is what calls OnPress, OnTap and OnLongPress on this object.
		press.UseSendMessage = true;
		longPress.UseSendMessage = true;
		tap.UseSendMessage = true;

		longPress.TimeToPress = 0.3f;
		
		try {
			longPress.DistanceLimit = 0.1f;
		} catch (Exception) {
		}
		
		// Dragging stays off until select enables it.
		trans.enabled = false;
		
		// Friendly gestures may be recognised together with the pan, so a drag does not block
		// press, long press or tap.
		pan.AddFriendlyGesture(press);
		pan.AddFriendlyGesture(longPress);
		pan.AddFriendlyGesture(tap);
	}
}
