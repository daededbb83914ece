/*
 * Sets the global Time.timeScale to timeScale each time the component is enabled.
 */
using UnityEngine;

public class TBSetTimeScale : MonoBehaviour
{
	public float timeScale = 1;
	
	private void OnEnable(){
		Time.timeScale = timeScale;
	}
}
