/*
 * Forwards one chosen 2D trigger callback to the send UnityEvent, optionally only for colliders
 * whose GameObject layer is in layerMask.
 */
using UnityEngine;

/// <summary>
/// Send out an event on a  trigger2D
/// </summary>
/// 
public class TBTrigger2DEvent : MonoBehaviour 
{
	[System.Serializable]
	public class Trigger2DEvent : UnityEngine.Events.UnityEvent <Collider2D>{}
	
	public enum TriggerType
	{
		OnTriggerEnter2D,
		OnTriggerStay2D,
		OnTriggerExit2D,
	}
	
	public TriggerType type;
	public bool useLayerMask = true;
	public LayerMask layerMask;
	public Trigger2DEvent send;
	
	private bool valid(int layer)
	{
		if (!useLayerMask) 
			return true;
		
		// Shift binds tighter than &, so this tests the layer's bit: layer 8 passes only if 256 is
		// set in the mask. With the mask on and empty, nothing is forwarded.
		return ((layerMask.value & 1 << layer) != 0);
    }
	
	void OnTriggerEnter2D(Collider2D coll)
	{
		if(type == TriggerType.OnTriggerEnter2D && valid(coll.gameObject.layer))
			send.Invoke(coll);
	}
	
	void OnTriggerStay2D(Collider2D coll)
	{
		if(type == TriggerType.OnTriggerStay2D && valid(coll.gameObject.layer))
			send.Invoke(coll);
	}
	
	void OnTriggerExit2D(Collider2D coll)
	{
		if(type == TriggerType.OnTriggerExit2D && valid(coll.gameObject.layer))
			send.Invoke(coll);
	}
}
