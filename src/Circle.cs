/*
 * Rebuilds this object's mesh as a flat triangle-fan disc in the XY plane, creating a mesh when
 * the filter has none. Rebuild must be called explicitly. In noise mode each rim vertex's distance
 * is scaled by a Perlin sample with a random factor, so the outline changes on every call.
 */
using UnityEngine;

[RequireComponent (typeof(MeshFilter))]
[RequireComponent (typeof(MeshRenderer))]
public class Circle : MonoBehaviour
{
	public float radius = 1.0f;
	public int segments = 20;
	public bool noise;
	public float noiseIntensity = 0.4f;
	private float step;
	private float cAngle;

	public void Rebuild ()
	{
		var filter = GetComponent<MeshFilter> ();
		if (filter == null) {
			Debug.LogError ("MeshFilter not found!");
			return;
		}
		var meshMain = filter.sharedMesh;

		if (meshMain == null) {
			filter.mesh = new Mesh ();
			meshMain = filter.sharedMesh;
		}

		meshMain.Clear ();
		// Fewer than three segments leaves the mesh already cleared and empty.
		if (segments < 3) {
			Debug.LogError ("Num of segments must be 3 or more");
			return;
		}

		step = 2 * Mathf.PI / (float)segments;
		cAngle = 2 * Mathf.PI;
		var vertices = new Vector3[segments + 1];
		var uv = new Vector2[segments + 1];

		//central point
		vertices [0] = new Vector3 (0, 0, 0);
		uv [0] = new Vector2 (0.5f, 0.5f);

		if (noise) {
			float nX, nY, nFactor, sinMove, cosMove;
			for (int i = 1; i < segments + 1; i++) {
				nFactor = Random.Range (0.1f, noiseIntensity);
				sinMove = Mathf.Sin (cAngle);
				cosMove = Mathf.Cos (cAngle);
				nX = Mathf.PerlinNoise (sinMove * nFactor, cosMove * nFactor);
				// Radius becomes 2 × radius × the Perlin value; rim UVs are left at zero in this
				// branch.
				vertices [i] = new Vector3 (sinMove * radius * 2 * nX, cosMove * radius * 2 * nX, 0);
				cAngle += step;
			}
		} else {
			for (int i = 1; i < segments + 1; i++) {
				// Starting at angle 2π with x = sin and y = cos puts the first rim vertex at (0,
				// radius) and steps toward +x.
				vertices [i] = new Vector3 (Mathf.Sin (cAngle) * radius, Mathf.Cos (cAngle) * radius, 0);
				// UVs span 0..1 only when radius is 1.
				float u = (vertices [i].x + 1) * 0.5f;
				float v = (vertices [i].y + 1) * 0.5f;
				uv [i] = new Vector2 (u, v);
				cAngle += step;
			}
		}


		int firstTriangleVert = 1;
		int numIndicies = segments * 3;
		int[] triangles = new int[numIndicies];
		for (int i = 0; i < numIndicies; i += 3) {
			triangles [i + 0] = 0;
			triangles [i + 1] = firstTriangleVert;
			// E.g. 4 segments give (0,1,2), (0,2,3), (0,3,4), (0,4,1).
			if (i >= numIndicies - 3) {
				//Last triangle needs to connect to the first vert
				triangles [i + 2] = 1;
			} else {
				triangles [i + 2] = firstTriangleVert + 1;
			}

			firstTriangleVert++;
		}

		meshMain.vertices = vertices;
		meshMain.triangles = triangles;
		meshMain.uv = uv;

		meshMain.RecalculateNormals ();
		meshMain.RecalculateBounds ();
		meshMain.Optimize ();
	}
}
