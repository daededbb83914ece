/*
 * Pops the native view controller, then loads the scene named in SceneToLoad.
 */
using UnityEngine;

public class CONTENT_LoadDashboard : MonoBehaviour 
{
	public string SceneToLoad = "OpeningScene";

	private void LoadDashboard ()
	{
		External.PopUnityViewController();
		Application.LoadLevel(SceneToLoad);
	}
}
