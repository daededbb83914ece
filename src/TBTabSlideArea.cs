/*
 * Relays pan gestures from an area that is not a tab to a TBTabbedControl, passing null as the tab
 * so the controller looks up a record for no tab.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using TouchScript.Gestures.TransformGestures;

public class TBTabSlideArea : MonoBehaviour
{
    public TBTabbedControl controller;
  
    private void OnPan(SimplePanGesture gesture)
    {
        if (controller != null)
        {
            controller.tabSlid(null, gesture.WorldDeltaPosition);
        }
    }

    private void OnPanComplete(SimplePanGesture gesture)
    {
        if (controller != null)
        {
            controller.tabSlidComplete(null);
        }
    }

}
