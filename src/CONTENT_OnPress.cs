/*
 * On pointer down, calls the method named by method on target via SendMessage, with no argument.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CONTENT_OnPress : MonoBehaviour, IPointerDownHandler {
    public GameObject target;
    public string method;

    public void OnPointerDown(PointerEventData eventData) {
        target.SendMessage(method);
    }
}
