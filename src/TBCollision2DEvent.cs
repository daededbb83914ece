/*
 * Forwards one of the three 2D collision callbacks, chosen by type in the inspector, to the send
 * UnityEvent with Unity's Collision2D; the other two callbacks are ignored.
 */
using UnityEngine;

/// <summary>
/// Send out an event on a Collision2D.
/// </summary>
/// 
public class TBCollision2DEvent : MonoBehaviour 
{
	/// <summary>
	/// This concrete serializable subclass lets the generic UnityEvent appear in the inspector.
	/// </summary>
	[System.Serializable]
	public class Collision2DEvent : UnityEngine.Events.UnityEvent <Collision2D>{}
	
	public enum CollisionType
	{
		OnCollisionEnter2D,
		OnCollisionStay2D,
		OnCollisionExit2D,
	}
	
	public CollisionType type;
	public Collision2DEvent send;
	
	
	void OnCollisionEnter2D(Collision2D coll)
	{
		if(type == CollisionType.OnCollisionEnter2D)
			send.Invoke(coll);
	}
	
	void OnCollisionStay2D(Collision2D coll)
	{
		if(type == CollisionType.OnCollisionStay2D)
			send.Invoke(coll);
	}
	
	void OnCollisionExit2D(Collision2D coll)
	{
		if(type == CollisionType.OnCollisionExit2D)
			send.Invoke(coll);
	}
}
