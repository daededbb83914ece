/*
 * Each frame copies the dashboard's video background colour onto this object's camera.
 */
using UnityEngine;

public class CONTENT_IntroVideo : MonoBehaviour {

	public CONTENT_IntroVideo() {
	}
	public void Update() {
		GetComponent<Camera> ().backgroundColor = DATA_Dashboard.Instance.VideoBackground;
	}
}
