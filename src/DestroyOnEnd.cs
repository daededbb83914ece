/*
 * Destroys its own GameObject duration seconds after Start runs.
 */
using UnityEngine;

public class DestroyOnEnd : MonoBehaviour
{
	public float duration;

	void Start ()
	{
		Destroy(this.gameObject, duration);	
	}
}
