using UnityEngine;
using Daltevio;

/// <summary>
/// Used for remapping the UV's's on a group of meshes.
/// </summary>
public class NormalizeUVs : MonoBehaviour {
	public bool normalizeToPerfect1 = true;
	[HideUnlessAttribute("normalizeToPerfect1", true)]
	public Vector2 offset = Vector2.zero;
	[HideUnlessAttribute("normalizeToPerfect1", true)]
	public float factor = .5f;
}
