/*
 * A component holding only a public radius, 1 by default, with no behaviour.
 */
using UnityEngine;

public class DeleteMeshTrianglesTool : MonoBehaviour
{
	public float radius = 1;
}
