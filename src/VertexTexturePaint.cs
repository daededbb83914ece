/*
 * Stores secondary UV channels and normals for texture painting, reapplies them on Start, and can
 * build planar UVs from vertex positions.
 */
using UnityEngine;

public class VertexTexturePaint : MonoBehaviour {
	public enum TextureSlot {Texture1, Texture2, Texture3, OverlayTexture};

	public bool paintOnStart;
	public TextureSlot textureToPaint;
	[HideInInspector]				// saved current paint on secondary uv channels
	public bool paintingOn;
	[HideInInspector]
	public Vector2[] uv2;
	[HideInInspector]
	public Vector2[] uv3;
	[HideInInspector]
	public Vector3[] normals;
	public bool cumulativeMode;
	public bool normalizeUseWorldCoords;
	public Color overlayTextureColor=Color.white;
	public float paintRadius=0.1f;
	public bool liveUpdatePainting=true;
	public bool softBrush=true;
	[Range(0,1)]
	public float strength=1f;
	[HeaderAttribute("Normalize UVs")]
	public float normalizeUVsValue = 6;

	public Color colorForTexture(TextureSlot slot) {
		// Texture3 maps to red, Texture2 to green, Texture1 to blue, and any other slot to alpha.
		if (slot == TextureSlot.Texture3) return new Color(1,0,0,0);
		if (slot == TextureSlot.Texture2) return new Color(0,1,0,0);
		if (slot == TextureSlot.Texture1) return new Color(0,0,1,0);
		return new Color(0,0,0,1);
	}
	
	#region Monobehaviour events

	// Use this for initialization
	public void Start () {
		if (paintOnStart) {
			// Writes to the shared mesh asset, so every object using it sees the saved channels.
			Mesh mesh = GetComponent<MeshFilter>().sharedMesh;
			if (mesh) {
				mesh.uv2=uv2;
				mesh.uv3=uv3;
				mesh.normals=normals;
			}
		}
	}
	
	#endregion

	public void normalizeUVS(Mesh mesh) {
		Vector3[] vertices = mesh.vertices;
		Vector2[] uvs = new Vector2[vertices.Length];
		for (int k=0;k<vertices.Length;k++) {
			if (normalizeUseWorldCoords) {
				// Drops z in the Vector2 conversion, so vertex (0.5, 2, 0) with the default 6 gets
				// UV (3, 12). World coordinates let patterns line up across objects.
				uvs[k] = transform.TransformPoint(vertices[k]) * normalizeUVsValue;
			} else {
				uvs[k] = vertices[k] * normalizeUVsValue;
			}
		}
		mesh.uv = uvs;
	}
}
