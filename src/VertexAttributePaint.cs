/*
 * Stores named vertex attributes, each a colour and a list of vertex indexes into this object's
 * mesh. Outside play mode it draws a wire cube at every marked vertex in the attribute's colour,
 * sized markerRadius × makerRadiusPercent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VertexAttributePaint : MonoBehaviour
{
	[Serializable]
	public class VertexAttribute
	{
		public string name = "Attribute";
		public Color color = Color.red;
		public float makerRadiusPercent = 1;
		[HideInInspector]
		public List<int> markers = new List<int> ();
	}

	[HideInInspector]
	public bool paintingOn;

	[HideInInspector]
	public int currentAttribute = 0;

	public VertexAttribute[] attributes;
	public bool softBrush;
	public float paintRadius = 0.1f;

	public float markerRadius = 0.1f;

	void OnDrawGizmos ()
	{
		if (!Application.isPlaying) {
			var mesh = GetComponent<MeshFilter> ().sharedMesh;
			if (mesh != null) {
				if (attributes != null && attributes.Length > 0) {
					Vector3[] vertices = mesh.vertices;
					foreach (VertexAttribute attribute in attributes) {
						Gizmos.color = attribute.color;
						foreach (int marker in attribute.markers) {
							// Markers are mesh vertex indexes converted to world space, so each
							// must be below the mesh's vertex count.
							Gizmos.DrawWireCube (transform.TransformPoint (vertices [marker]), Vector3.one * markerRadius * attribute.makerRadiusPercent);
						}
					}
				}
			}
		}
	}
}
