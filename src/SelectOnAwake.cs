/*
 * Activates one of its objects per Awake, cycling with a static counter that every instance
 * shares.
 */
using UnityEngine;

public class SelectOnAwake : MonoBehaviour 
{
	public GameObject[] Objects;
	static int mockUpIndex = 0;
	
	public void Awake()
	{
		// With three objects, successive instances show entries 0, 1, 2, then 0 again. The modulo
		// keeps the shared index in range across arrays of different lengths.
		mockUpIndex %= Objects.Length;
		for (int i = 0; i < Objects.Length; i++)
		{
			Objects[i].SetActive(false);
		}
		Objects[mockUpIndex].SetActive(true);
		mockUpIndex++;
	}
}
