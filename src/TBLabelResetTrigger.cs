using UnityEngine;

public class TBLabelResetTrigger : MonoBehaviour
{	
	void OnTriggerEnter2D (Collider2D collider) {
		var o = collider.attachedRigidbody.GetComponent<TBLabelItem>();
		if(o != null && o.label != null && o.label.isFreeFloating()) {
			o.label.conformToCurrentDefinition (true);
		}
	}
}
