/*
 * Loads the scene whose name is passed to SetCurrentScene, printing the name first.
 */
using UnityEngine;

public class WebGLReceiver : MonoBehaviour
{
	public static void CreateInstance ()
	{
	}

	public void SetCurrentScene(string sceneName)
	{
		print("Set Current Scene to " + sceneName);
		Application.LoadLevel(sceneName);
	}
}
