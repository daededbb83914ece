/*
 * Paints every vertex colour of the attached mesh white: the per-object mesh in play mode, the
 * shared mesh otherwise.
 */
using UnityEngine;
using Daltevio;

public class ResetMeshToWhite : MonoBehaviour
{
	public void setToWhite () {
		Mesh m;
		if (Application.isPlaying) {
			m = GetComponent<MeshFilter>().mesh;
		}
		else {
			m = GetComponent<MeshFilter>().sharedMesh;
		}

		if (m) {
			var colors = new Color32[m.vertexCount];
			for (int i = 0; i < colors.Length; i++) {
				colors[i] = Color.white;
			}
			
			m.colors32 = colors;
		}
	}

	public void Reset () {
		setToWhite();
	}
}
