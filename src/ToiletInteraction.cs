/*
 * Describes an item dropped into a toilet: whether it clogs the pipe and which particle it leaves.
 */
using UnityEngine;

public class ToiletInteraction : MonoBehaviour
{
	public bool clogsPipe;
	public GameObject particleToSpawn;

	public GameObject SpawnParticle(float minX, float maxX, float maxY)
	{
		// x is clamped into [minX, maxX] and y is never below maxY; for example, x 3 with range 0
		// to 1 becomes 1.
		Vector3 tempPos = new Vector3(
			Mathf.Clamp(transform.position.x, minX, maxX),
			Mathf.Max(transform.position.y, maxY),
			transform.position.z
			);

		var newParticle = Instantiate(particleToSpawn, tempPos, Quaternion.identity) as GameObject;
		return newParticle;
	}
}
