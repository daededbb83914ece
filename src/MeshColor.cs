/*
 * Tints this renderer through a MaterialPropertyBlock on "_Color", leaving the shared material
 * unchanged. setColor applies the colour on demand. Update reapplies it only when isAnimatable is
 * set and the colour differs from the last one applied.
 */
using UnityEngine;

[RequireComponent (typeof(MeshRenderer))]
public class MeshColor : MonoBehaviour
{
	public Color color = Color.white;

	//use an extra initialized variable because color in meshRenderer initializes to random
	private Color _oldColor = Color.white;

	private MeshRenderer _renderer;

	private MaterialPropertyBlock _block;

	public bool isAnimatable;

	private MeshRenderer meshRenderer ()
	{
		if (_renderer == null) {
			_renderer = GetComponent<MeshRenderer> ();
		}
		return _renderer;
	}

	public void setColor ()
	{
		if (_block == null) {
			_block = new MaterialPropertyBlock ();
		}
		_block.SetColor ("_Color", color);
		meshRenderer ().SetPropertyBlock (_block);
	}


	public void Update ()
	{
		if (isAnimatable && _oldColor != color) {
			setColor ();
			_oldColor = color;
		}
	}
}
