/*
 * Keeps a mesh's vertex colors in the colors array and can apply an animatable tint.
 * saveMeshToColors and saveColorsToMesh copy colors between the mesh and the array through
 * retrieveMesh. The tintColor setter writes a tinted copy to the mesh and leaves colors untouched,
 * so repeated tints never compound.
 */
using UnityEngine;

public class VertexColorPaint : MonoBehaviour {

	[SerializeField][HeaderAttribute("Animate Tint Color here")]
	Color _tintColor=Color.white;
	/// <summary>
	/// Refills colors from the mesh if its length differs from the vertex count, then multiplies
	/// each channel by the tint. A tint of (0.5, 1, 1, 1) halves red on every vertex.
	/// </summary>
	public Color tintColor {
		get { return _tintColor; }
		set {
			_tintColor=value;
			_oldTintColor=value;
			Mesh mesh=retrieveMesh();
			if (mesh) {
				if (colors==null || colors.Length!=mesh.vertexCount) {
					saveMeshToColors();
				}
			}
			// Create tinting cache
			if (_tintCache==null || _tintCache.Length!=colors.Length) {
				_tintCache = colors.Clone() as Color32[];
			}
			for (int k=0;k<_tintCache.Length;k++) {
				Color c = colors[k];
				c.r*=_tintColor.r;
				c.g*=_tintColor.g;
				c.b*=_tintColor.b;
				c.a*=_tintColor.a;
				_tintCache[k] = c;
			}
			if (mesh) mesh.colors32 = _tintCache;
		}
	}
	[HideInInspector]
	public bool paintingOn;
	[HideInInspector]				// saved current colors on mesh
	public Color32[] colors;
	public Color32 color=Color.white;			// bucket color
	public Color32 eraseColor=Color.white;		// erase color
	Color _oldTintColor;
	public float paintRadius=0.5f;
	public bool liveUpdatePainting=true;
	public bool softBrush=true;
	[Range(0,1)]
	public float strength=1f;
	public bool animateTintColor;
	Color32[] _tintCache;

	public Mesh retrieveMesh() {
		Mesh m = null;
		MeshFilter mf = GetComponent<MeshFilter>();
		if (mf!=null) {
			if (Application.isPlaying) {
				// In play mode, mesh is a per-object copy. In the editor, the shared asset itself
				// is edited.
				m = mf.mesh;
			} else {
				m = mf.sharedMesh;
			}
		} else {
			SkinnedMeshRenderer skin = GetComponent<SkinnedMeshRenderer>();
			if (skin!=null) {
				m = skin.sharedMesh;
			}
		}
		return m;
	}

	public void unifyAllVertexColors() {
		for (int t=0;t<colors.Length;t++) {
			colors[t] = color;
		}
	}

	public void saveColorsToMesh(bool useShared=true) {
		Mesh mesh = retrieveMesh();
		if (mesh) mesh.colors32=colors;
	}

	public void saveMeshToColors() {
		Mesh mesh = retrieveMesh();
		long r,g,b,a;
		r=g=b=a=0;
		if (mesh) {
			colors=mesh.colors32;

			for (int t=0;t<colors.Length;t++) {
				r+=colors[t].r;
				g+=colors[t].g;
				b+=colors[t].b;
				a+=colors[t].a;
			}
			// Channel sums are kept in long, then divided as integers, so red values 255 and 0
			// average to 127. An empty array leaves color unchanged.
			if (colors.Length>0) 
				color = new Color32((byte)(r/colors.Length),(byte)(g/colors.Length),(byte)(b/colors.Length),(byte)(a/colors.Length));
		}
	}

	void OnEnable() {
		if (animateTintColor) tintColor=_tintColor; // force color cache
	}

	void Update() {
		if (animateTintColor) {
			// Reapplies only when the field was changed other than through the setter, such as by
			// animation.
			if (_oldTintColor!=_tintColor) tintColor = _tintColor;
		}
	}

	public void Reset() {		// On component add
		saveMeshToColors();
	}

}
