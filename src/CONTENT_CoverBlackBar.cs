/*
 * Each late update, moves this object along x to sit Offset past the target renderer's right edge.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CONTENT_CoverBlackBar : MonoBehaviour {
	public MeshRenderer Target;

	public float Offset = 0.01f;

	public void LateUpdate() {
		var TargetPos = Target.bounds.max.x + Offset;
		transform.position = new Vector3(TargetPos, transform.position.y, transform.position.z);
	}
}
