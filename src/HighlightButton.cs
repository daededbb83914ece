/*
 * Shows the hightlight object when a press arrives and hides it again once a gesture has failed,
 * ended or been cancelled.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;


using Daltevio;

public class HighlightButton : MonoBehaviour
{
    public GameObject hightlight;
    
    protected void OnPress (PressGesture gesture) 
    {
        hightlight.SetActive(true);
    }
    
    protected void OnGestureStateChange (Gesture gesture) 
    {
        if (gesture.State == Gesture.GestureState.Failed || gesture.State == Gesture.GestureState.Ended || gesture.State == Gesture.GestureState.Cancelled)
            hightlight.SetActive(false);
    }
}
