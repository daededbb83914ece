/*
 * Allocates a large byte array once, waits two frames, then loads the target scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class CONTENT_Preload : MonoBehaviour {
	public int sizeInMb = 256;
	public string targetScene = "Scene Dashboard";
	
	IEnumerator Start() {
		Prealloc(sizeInMb);

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		SceneManager.LoadScene(targetScene);
	}
	void Prealloc(int sizeInMB) {
		// 256 gives 268,435,456 bytes. A value of 2048 or more overflows the int size.
		byte[] memoryEater = new byte[sizeInMB*(1024*1024)];
		memoryEater = null;
	}
}
