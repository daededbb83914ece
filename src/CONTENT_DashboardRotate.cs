/*
 * Shows either a fixed half background or a rotating one. The rotating one turns to the angle of
 * the screen diagonal.
 */
using UnityEngine;

public class CONTENT_DashboardRotate : MonoBehaviour {
	public bool rotateBackground;
	public GameObject half;
	public GameObject rotate;

	private float angle;

	public void Start() {
		half.SetActive(!rotateBackground);
		rotate.SetActive(rotateBackground);
	}

	public void Update() {
		if (rotateBackground) {
			// Example: 1920x1080 gives atan2(1080, 1920), about 29.4 degrees. The transform is
			// only written when this changes.
			var Angle = Mathf.Atan2(Screen.height, Screen.width);
			if (Angle != angle) {
				angle = Angle;
				rotate.transform.localEulerAngles = new Vector3(0,0,Angle*Mathf.Rad2Deg);
			}
		}
	}

	public void Swap() {
		rotateBackground = !rotateBackground;
		// Calling Start again applies the swapped choice to both objects.
		Start();
	}
}
