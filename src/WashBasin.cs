/*
 * Picks a random hand-washing spot; an empty array makes the index throw.
 */
using UnityEngine;

public class WashBasin : MonoBehaviour
{
	public Transform[] washHandsPositions;
	
	public Transform GetWashHandsPosition()
	{
		return washHandsPositions [Random.Range(0, washHandsPositions.Length)];
	}
}
