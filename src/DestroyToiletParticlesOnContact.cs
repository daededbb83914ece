/*
 * Destroys any object whose collision with this one is reported.
 */
using UnityEngine;

public class DestroyToiletParticlesOnContact : MonoBehaviour
{
	void OnCollisionEnter2D(Collision2D coll)
	{
		Destroy(coll.gameObject);
	}
}
