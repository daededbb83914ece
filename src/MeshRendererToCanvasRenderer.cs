/*
 * Every LateUpdate, also in edit mode, copies the mesh and materials of a MeshFilter and
 * MeshRenderer into this object's CanvasRenderer so a UI canvas draws them; OnDisable empties that
 * CanvasRenderer again.
 */
using UnityEngine;

/// <summary>
/// Converts MeshRenderer data to CanvasRenderer data.  This allows the user to draw SVGs
/// in UI Canvases.  Please see http://forum.unity3d.com/threads/svg-meshes-in-the-ui.314532/
/// </summary>
[RequireComponent(typeof(CanvasRenderer))]
[ExecuteInEditMode]
public class MeshRendererToCanvasRenderer : MonoBehaviour
{
	void LateUpdate()
	{
		MeshFilter mf = GetComponent<MeshFilter>();
		MeshRenderer mr = GetComponent<MeshRenderer>();
		CanvasRenderer cr = GetComponent<CanvasRenderer>();

		// Without a MeshFilter on this object, the MeshFilter and MeshRenderer of the first child
		// are used instead.
		if (mf == null) {
			mf = transform.GetChild(0).GetComponent<MeshFilter>();
			mr = transform.GetChild(0).GetComponent<MeshRenderer>();
		}

		if (mf)
		{
			Mesh m = mf.sharedMesh;
			cr.SetMesh(m);

			//copy material properties
			Material[] mats = mr.sharedMaterials;
			if (cr.materialCount != mats.Length)
			{
				cr.materialCount = mats.Length;
			}
			for (var i = 0; i < mats.Length; i++)
			{
				cr.SetMaterial(mats[i], i);
			}
}
	}

	void OnDisable()
	{
		CanvasRenderer cr = GetComponent<CanvasRenderer>();

		cr.SetMesh(null);
		cr.Clear();
	}
}
