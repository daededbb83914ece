/*
 * Lifts the object's renderers while its TouchTransformBehavior is being moved and restores them
 * when the move ends, by forwarding those two events to the base class. Awake fetches the
 * component before OnEnable attaches the handlers; OnDisable detaches them.
 */
using UnityEngine;

[RequireComponent (typeof (TouchTransformBehavior))]
public class ChangeSortingOrderOnPan : ChangeSortingOrder {

    TouchTransformBehavior _touch;
    
    protected override void Awake () {
        base.Awake ();
        _touch = GetComponent<TouchTransformBehavior> ();
    }
    
    void OnEnable () {
        _touch.TransformMoveStarted += touch_TransformMoveStarted;
        _touch.TransformMoveEnded += touch_TransformMoveEnded;
    }
    
    void OnDisable () {
        _touch.TransformMoveStarted -= touch_TransformMoveStarted;
        _touch.TransformMoveEnded -= touch_TransformMoveEnded;
    }

    void touch_TransformMoveStarted (TouchTransformBehavior behavior) {
        moveLayersToDestinationLayer();
    }

    void touch_TransformMoveEnded (TouchTransformBehavior behavior) {
        moveLayersBackToOriginalLayer();
    }
}
