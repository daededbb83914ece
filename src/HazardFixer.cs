/*
 * When spawned, finds UtilityHazardSign components on targetLayer colliders within raycastRadius
 * and calls removeHazard on each. If it found any, it plays the animator trigger and destroys
 * itself after animationDuration; otherwise it destroys itself at once.
 */
using UnityEngine;

public class HazardFixer : MonoBehaviour {
	
	[Range(0f,5f)]
	public float raycastRadius = 1f;
	[Header("Which layer to raycast?")]
	public LayerMask targetLayer;
	private Collider2D[] _raycastCache = new Collider2D[80];
	public MeshRenderer visual;
	public Animator animator;
	public string animationTrigger = "Action";
	public float animationDuration = 2f;
	
	// Use this for initialization
	void Start () {
		int n =  Physics2D.OverlapCircleNonAlloc (transform.position, raycastRadius, _raycastCache, targetLayer);
		if (n > 0) {
			bool found = false;
			for (int i=0; i<n; i++) {
				Collider2D coll = _raycastCache [i];
				
				// Only the collider's own GameObject is searched, so signs on its parents or
				// children are not found.
				UtilityHazardSign hazard = coll.GetComponent<UtilityHazardSign> ();
				if (hazard != null) {
					hazard.removeHazard ();
					found = true;
					animator.SetTrigger (animationTrigger);
					// This is scheduled once per sign found; the first call to fire removes the
					// object.
					Invoke ("DestroySelf", animationDuration);
				}
			}
			if (!found) {
				DestroySelf ();
			}
		} else {
			DestroySelf ();
		}
		
		
	}
	
	void DestroySelf () {
		Destroy (gameObject);	
	}
}
