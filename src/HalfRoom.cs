/*
 * On Awake, turns each listed RoomPartsVisibility object on or off, depending on whether the
 * active scene's name appears in that object's scene list.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HalfRoom : MonoBehaviour {

	public RoomPartsVisibility[] roomPartsVisibilityComponents;

	void Awake()
	{
		for (int i = 0; i < roomPartsVisibilityComponents.Length; i++) 
		{
			DetermineRoomPartsVisibility (roomPartsVisibilityComponents[i]);
		}
	}

	void DetermineRoomPartsVisibility(RoomPartsVisibility roomPartsVisibility)
	{
		string currentScene = SceneManager.GetActiveScene().name;
		// Each non-matching entry deactivates the object, and a match activates it and stops. The
		// object ends active only if some entry matches, and an empty list leaves it as it was.
		for (int i = 0; i < roomPartsVisibility.scenesIsVisible.Length; i++) 
		{
			if (roomPartsVisibility.scenesIsVisible [i] == currentScene) 
			{
				roomPartsVisibility.gameObject.SetActive (true);
				break;
			} else
			{
				roomPartsVisibility.gameObject.SetActive (false);
			}
		}
	}

}
