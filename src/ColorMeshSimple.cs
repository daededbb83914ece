/*
 * Keeps a base copy of a mesh's vertex colors and writes tinted copies back. Setting tintColor
 * multiplies each base color by the tint into a reused cache and assigns the cache to the mesh.
 * saveColorsToMesh writes the untinted base back.
 */
using UnityEngine;

public class ColorMeshSimple : MonoBehaviour {
	[HideInInspector]
	public Color32[] colors;

	Color32[] _tintCache;

	[Header("Color")]
	[SerializeField]
	Color _tintColor = Color.white;
	public Color tintColor {
		get { return _tintColor; }
		set { 
			_tintColor = value; // must do first to store newColor			

			Mesh currentMesh = null;
			if (Application.isPlaying) {
				// In play mode .mesh gives a per-object instance, so the shared asset is not
				// tinted, while in edit mode the shared mesh is changed directly.
				currentMesh = GetComponent<MeshFilter>().mesh;
			} else {
				currentMesh = GetComponent<MeshFilter>().sharedMesh;
			}

			if (currentMesh) {
				if (colors == null || colors.Length != currentMesh.vertexCount) {
					saveMeshToColors();
				}
			}

			// init?
			if (_tintCache == null || _tintCache.Length != colors.Length) {
				_tintCache = colors.Clone() as Color32[];
			}

			// Apply to the mesh.
			for (int i = 0; i < _tintCache.Length; ++i) {
				Color newColor = colors[i];
				// Example: a base red of 0.8 with a tint red of 0.5 gives 0.4.
				newColor.r *= _tintColor.r;
				newColor.g *= _tintColor.g;
				newColor.b *= _tintColor.b;
				newColor.a *= _tintColor.a;
				_tintCache[i] = newColor;
			}

			if (currentMesh) {
				currentMesh.colors32 = _tintCache;
			}
		}
	}

	public void saveColorsToMesh(bool useShared = true){
		Mesh mesh;
		if (Application.isPlaying && !useShared){
			mesh = GetComponent<MeshFilter>().mesh;
		}else{
			mesh = GetComponent<MeshFilter>().sharedMesh;
		}

		if (mesh) {
			mesh.colors32 = colors;
		}
	}

	public void saveMeshToColors()
	{
		Mesh mesh = GetComponent<MeshFilter>().sharedMesh;
		
		if (mesh) {
			colors = mesh.colors32;
		}
	}

	public void Reset(){
		saveMeshToColors();
	}
}
