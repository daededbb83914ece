/*
 * Acts as the blockage in a toilet pipe. ToiletParticles that hit its collider are frozen and
 * recorded, and a tap asks the owning ToiletSeat to play the plunger and then unclog. UnclogPipe
 * turns off the collider, removes the unclog button and releases the recorded particles
 * lowest-first in small timed steps. It repeats these passes until one ends with no newly frozen
 * particles, then destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ClogPipesParticle : MonoBehaviour
{
	public Collider2D particleCollider;
	public GameObject unclogButton;

	public float leftPipeMaxX;
	public float leftPipeMinX;
	public float rightPipeMinX;
	public float rightPipeMaxX;

	private List<ToiletParticle> blockedParticles = new List<ToiletParticle>();
	
	/// <summary>
	/// Set by ToiletSeat.ClogPipe right after instantiation, and it must be set before a tap
	/// reaches OnTap.
	/// </summary>
	public ToiletSeat toiletSeat{ get; set; }
	
	void OnCollisionEnter2D(Collision2D coll)
	{
		
		var particle = coll.gameObject.GetComponent<ToiletParticle>();
		
		if (particle)
		{		
			particle.Freeze(this);
		}
		
	}

	void OnTap(TouchScript.Gestures.TapGesture gesture)
	{
		toiletSeat.PlayPlungerAnimationThenUnclogPipe();
	}
	
	public void AddToBlockedParticles(ToiletParticle toiletParticle)
	{
		if ( ! blockedParticles.Contains(toiletParticle))
		{
			blockedParticles.Add(toiletParticle);
		}
	}
	
	public void UnclogPipe()
	{
		particleCollider.enabled = false;
		Destroy (unclogButton);
		
		// release blocked particles
		StartCoroutine(ReleaseBlockedParticlesGradually());
		
	}

	void UnblockingFinished()
	{
		if (blockedParticles.Count == 0)
		{
			Destroy (this.gameObject);
		}
		else
		{
			StartCoroutine(ReleaseBlockedParticlesGradually());
		}
	}
	
	IEnumerator ReleaseBlockedParticlesGradually()
	{
		// Copying and then clearing the list lets particles that freeze during this release
		// collect for the next pass, which UnblockingFinished starts.
		var temp = new List<ToiletParticle>();
		temp.AddRange(blockedParticles);
		blockedParticles.Clear();
		
		// Sorts by the y captured at freeze time, smallest first, so the bottom of the pile drops
		// first.
		temp.Sort((a,b) => { return a.cachedY < b.cachedY ? -1 : 1; });
		var count = temp.Count;
		
		for (int i = 0; i < count; i++)
		{
			temp[i].Unfreeze();
			// The wait grows slightly with each particle: the first waits .01s and the 100th waits
			// .01 + 99/10000 = .0199s.
			yield return new WaitForSeconds(.01f + i/10000f);
		}
		
		UnblockingFinished();
	}
	
	void ReleaseBlockedParticlesNoDelay()
	{
		var count = blockedParticles.Count;
		
		for (int i = 0; i < count; i++)
		{
			blockedParticles[i].Unfreeze();
		}
		
		Invoke("UnblockingFinished", 3);
	}
}
