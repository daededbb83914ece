/*
 * On Start, makes this object draw the Source renderer's mesh and material by assigning the shared
 * assets rather than copies, so later edits to either asset show on both objects.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class SCR_CopyRenderer : MonoBehaviour {

	public MeshRenderer Source;

	// Use this for initialization
	public void Start () {
		var myMeshRenderer = GetComponent<MeshRenderer>();
		var myMeshFilter = GetComponent<MeshFilter>();

		var source = Source.GetComponent<MeshRenderer>();
		var sourceFilter = Source.GetComponent<MeshFilter>();

		myMeshFilter.sharedMesh = sourceFilter.sharedMesh;
		myMeshRenderer.sharedMaterial = source.sharedMaterial;
	}
}
