/*
 * Holds the names of the scenes in which HalfRoom keeps this object active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RoomPartsVisibility : MonoBehaviour {
	[SceneStringAttribute]
	public string[] scenesIsVisible;
}
