/*
 * Colours every vertex from the gradient by its position along x or y, normalised to the mesh
 * bounds, so the minimum edge samples 0 and the maximum edge samples 1; e.g. bounds y −1..1 put a
 * vertex at y 0 at 0.5. It writes into the shared mesh.
 */
using UnityEngine;

[RequireComponent (typeof(MeshFilter))]
public class MeshGradient : MonoBehaviour
{
	public Gradient gradient;
	public bool horizontal;

	public void updateMeshColors ()
	{
		var filter = GetComponent<MeshFilter> ();
		var mesh = filter.sharedMesh;
		Bounds bounds = mesh.bounds;
		var totalVerts = mesh.vertexCount;
		var verts = mesh.vertices;
		var colors = new Color32[totalVerts];
		if (horizontal) {
			for (int i = 0; i < totalVerts; i++) {
				float time = (verts [i].x - bounds.min.x) / (bounds.max.x - bounds.min.x);
				colors [i] = gradient.Evaluate (time);
			}
		} else {
			for (int i = 0; i < totalVerts; i++) {
				float time = (verts [i].y - bounds.min.y) / (bounds.max.y - bounds.min.y);
				colors [i] = gradient.Evaluate (time);
			}
		}

		mesh.colors32 = colors;
	}
}
