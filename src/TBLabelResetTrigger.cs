/*
 * Returns free-floating labels that enter this 2D trigger to their current definition, with
 * animation.
 */
using UnityEngine;

public class TBLabelResetTrigger : MonoBehaviour
{	
	void OnTriggerEnter2D (Collider2D collider) {
		var body = collider.attachedRigidbody;
		if (body == null) return;
		var o = body.GetComponent<TBLabelItem>();
		if(o != null && o.label != null && o.label.isFreeFloating()) {
			o.label.conformToCurrentDefinition (true);
		}
	}
}
