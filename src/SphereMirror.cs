/*
 * Mirrors the mesh's texture once at start by flipping each UV's x coordinate.
 */
using UnityEngine;

public class SphereMirror : MonoBehaviour
{
	private void Start()
	{
		Vector2[] uv = transform.GetComponent<MeshFilter>().mesh.uv;
		for (int i = 0; i < uv.Length; i++)
		{
			// A u of 0.2 becomes 0.8.
			uv[i] = new Vector2(1f - uv[i].x, uv[i].y);
		}
		transform.GetComponent<MeshFilter>().mesh.uv = uv;
	}

	private void Update()
	{
	}
}
