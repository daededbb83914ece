/*
 * Handles a wrench dragged from the tray. While it moves, it checks for a UtilityHazardSign within
 * raycastRadius. On the first hit it plays its animation and particles, waits
 * hazardFixingDuration, removes that hazard and destroys itself. If it is released without a hit,
 * it is destroyed at once.
 */
using UnityEngine;
using System.Collections;

public class Wrench_SpawnedTrayItem : SpawnedTrayItem
{
	[Header("Which layer to raycast?")]
	public LayerMask targetLayer;

	[Range(0, 5)]
	public float raycastRadius = 1;

	public Animator animator;
	public string animationTrigger = "Action";

	public ParticleSystem particles;

	public float hazardFixingDuration = 3;

	Collider2D[] _raycastCache = new Collider2D[80];

	/// <summary>
	/// Set on the first hit, so later moves skip the overlap query and releasing the wrench no
	/// longer destroys it before the fix finishes.
	/// </summary>
	private bool _hasHitHazardToFix;

	protected override void TouchTransformer_TransformMoved (TouchTransformBehavior behavior)
	{
		if (!_hasHitHazardToFix)
		{
			// Only the first UtilityHazardSign among the overlaps is used; the break stops any
			// further hazard from being fixed by the same wrench.
			int overlaps = Physics2D.OverlapCircleNonAlloc(transform.position, raycastRadius, _raycastCache, targetLayer);
			if (overlaps > 0)
			{
				for (int i = 0; i < overlaps; i++)
				{
					Collider2D overapCollider = _raycastCache[i];
					UtilityHazardSign sign = overapCollider.GetComponent<UtilityHazardSign>();
					if (sign != null)
					{
						_hasHitHazardToFix = true;
						animator.SetTrigger(animationTrigger);

						if (particles != null)
						{
							particles.Play();
						}

						StartCoroutine(fixHazard(sign));
						break;
					}
				}
			}
		}

	}

	IEnumerator fixHazard (UtilityHazardSign hazard)
	{
		yield return new WaitForSeconds(hazardFixingDuration);

		if (particles != null)
		{
			particles.Stop();
		}

		hazard.removeHazard();
		destroyWrench();
	}

	void destroyWrench ()
	{
		if (gameObject != null)
		{
			Destroy(gameObject);
		}
	}

	protected override void TouchTransformer_TransformMoveEnded (TouchTransformBehavior behavior)
	{
		if (!_hasHitHazardToFix)
		{
			destroyWrench();
		}
	}
}
