/*
 * The Start coroutine drives one fire through its whole lifecycle. It starts the fire, raising the
 * base event and FireSpreadGlobal. After secondsBeforeSpreadOrEffect it spreads, finding rooms on
 * roomLayer within spreadRadius, switching their sprinklers on and remembering them. After
 * hazardDuration it stops: it fades the fire and its particles, raises FireStops, and switches the
 * remembered sprinklers off 1.5 seconds later. Two seconds after stopping, the object destroys
 * itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FireHazard : Hazard {
	
	[Range(0f,5f)]
	public float spreadRadius = 2f;
	[Range(0f,5f)]
	public float secondsBeforeSpreadOrEffect = 1f;
	[Range(1f, 20f)]
	public float hazardDuration = 10f;
	[Header("For Raycast")]
	public LayerMask roomLayer;
	/// <summary>
	/// OverlapCircleNonAlloc fills at most these 80 slots, so any colliders beyond the first 80 are
	/// ignored.
	/// </summary>
	private Collider2D[] _raycastCache = new Collider2D[80];
	
	public ParticleSystem fireParticles;
	public EFFECT_Fade fade;

	#region Custom Events

	public delegate void FireEvent (FireHazard hazard, float spreadRadius);
	public static event FireEvent FireSpreadGlobal;
	public static event FireEvent FireStops;

	#endregion

	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine, so each wait below delays only this fire's
	/// lifecycle.
	/// </summary>
	private IEnumerator Start() {
		startHazard ();
		
		yield return new WaitForSeconds (secondsBeforeSpreadOrEffect);
		spreadHazard ();
		
		yield return new WaitForSeconds (hazardDuration);
		stopHazard ();
		// This wait must outlast stopFire's 1.5-second wait, because destroying the object also
		// ends its coroutines and the sprinklers would then stay on.
		yield return new WaitForSeconds (2f);
		Destroy (gameObject);
	}
	
	public override bool canStart ()
	{
		return true;
	}
	
	public override void startHazard ()
	{
		base.startHazard ();
		
		if (FireSpreadGlobal != null) {
			FireSpreadGlobal (this, spreadRadius);
		}
	}
	
	#region Hazard states
	public override void spreadHazard()
	{
		base.spreadHazard ();

		int n =  Physics2D.OverlapCircleNonAlloc (transform.position, spreadRadius, _raycastCache, roomLayer);
		if (n > 0) {
			if (n > _raycastCache.Length) {
				n = _raycastCache.Length;
			}

			// Cleared so that stopFire switches off only the rooms found by this spread.
			_roomsCache.Clear ();
			for (int i=0; i<n; i++) {
				SingleRoom target = _raycastCache [i].gameObject.GetComponent<SingleRoom> ();
				if (target != null) {
					target.EnableSprinkler (true);

					_roomsCache.Add (target);
				}
			}
		} 
	}
	
	/// <summary>
	/// Shared between spreadHazard, which fills it, and stopFire, which reads it to turn the same
	/// sprinklers off.
	/// </summary>
	List<SingleRoom> _roomsCache = new List<SingleRoom>();

	public override void stopHazard()
	{
		base.stopHazard ();
		StartCoroutine(stopFire());
		
		if (FireStops != null) {
			FireStops(this, spreadRadius);
		}
	}
	#endregion

	IEnumerator stopFire () {
		if (fade != null) {
			fade.Fade (1f);
		}
		
		
		if (fireParticles != null) {
			fireParticles.Stop ();
		}

		yield return new WaitForSeconds (1.5f);

		for (int i=0; i<_roomsCache.Count; i++) {
			_roomsCache [i].EnableSprinkler (false);
		}
	}
}
