/*
 * Relays this renderer's visible and invisible callbacks to Target by SendMessage, tolerating a
 * Target without a handler.
 */
using UnityEngine;

public class EventForward_RendererVisible : MonoBehaviour {
    public GameObject Target;
	public void OnBecameVisible()
	{
        Target.SendMessage("OnBecameVisible", SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnBecameInvisible()
	{
        Target.SendMessage("OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
	}
}
