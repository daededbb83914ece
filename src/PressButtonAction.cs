/*
 * Invokes the Inspector-assigned pressEvent each time OnPress receives a PressGesture.
 */
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.Events;

    public class PressButtonAction : MonoBehaviour
    {
        public UnityEvent pressEvent;
    
        public void OnPress(PressGesture gesture)
        {
            if (pressEvent != null) {
                pressEvent.Invoke();
            }
        }
    }
