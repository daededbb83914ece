/*
 * Supplies the Visual base with a fixed quad: four corners from (-1,1) to (1,-1), two triangles
 * sharing the edge between points 1 and 2, and UVs that put each texture corner on the matching
 * quad corner.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class CONTENT_VisualTest : Visual {
	public override IEnumerable<Vector3> SetPoints()
	{
		yield return new Vector3(-1, 1);
		yield return new Vector3(1, 1);
		yield return new Vector3(-1, -1);
		yield return new Vector3(1, -1);
	}
	public override IEnumerable<int> SetTriangles()
	{
		yield return 0;
		yield return 1;
		yield return 2;

		yield return 3;
		yield return 2;
		yield return 1;
	}
	public override IEnumerable<Vector2> SetUVs()
	{
		// The Vector3 values convert implicitly to Vector2, which drops the zero z.
		yield return new Vector3(0, 1);
		yield return new Vector3(1, 1);
		yield return new Vector3(0, 0);
		yield return new Vector3(1, 0);
	}
}
