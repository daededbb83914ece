/*
 * Lifts the object's renderers on a press and restores them on release, through handlers that take
 * the required press and release gestures.
 */
using UnityEngine;
using TouchScript.Gestures;

[RequireComponent (typeof (ReleaseGesture))]
[RequireComponent (typeof (PressGesture))]
public class ChangeSortingOrderOnPress : ChangeSortingOrder {

    protected override void Awake () {
        base.Awake ();
    }
    
    private void OnPress(PressGesture pressGesture)
    {
        moveLayersToDestinationLayer();
    }

    private void OnRelease(ReleaseGesture releaseGesture)
    {
        moveLayersBackToOriginalLayer();
    }
}
