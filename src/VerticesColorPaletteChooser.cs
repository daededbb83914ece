/*
 * Records which category of the current palette each mesh vertex color matches. Each later palette
 * application recolors those vertices with the new palette's colors, after the standard child
 * recoloring.
 */
using System;
using UnityEngine;

[RequireComponent (typeof (MeshFilter))]
public class VerticesColorPaletteChooser : ColorPaletteChooser
{
	public MeshFilter meshFilter;
	[SerializeField]
	sbyte[] _verts;

	public void assignColorCategories ()
	{
		if (paletteGroup != null) {
			ColorPaletteGroup.ColorPalette cp = paletteGroup.colorPaletteByIndex (paletteIndex);
			if (cp != null) {
				if (_verts == null) {
					_verts = new sbyte[meshFilter.sharedMesh.vertexCount];
				} else {
					Array.Resize(ref _verts, meshFilter.sharedMesh.vertexCount);
				}

				Color[] colors = meshFilter.sharedMesh.colors;

				for (int i = 0; i < colors.Length; ++i) {
					// Each index is stored as a signed byte, with -1 marking an unmatched vertex
					// that the apply loop leaves unchanged.
					_verts [i] = (sbyte)cp.categoryIndexForColor (colors [i]);
				}
			}
		}
	}

	public override void applyPaletteToGameObject (GameObject obj, ColorPaletteGroup.ColorPalette cp)
	{
		// apply the standard
		base.applyPaletteToGameObject(obj, cp);

		// overwrite the mesh
		Color[] colors = meshFilter.sharedMesh.colors;
		for (int i = 0; _verts!=null && i < _verts.Length && i < colors.Length; ++i) {
			
			int index = _verts [i];
			if (index >= 0 && index < cp.categories.Count) {
				colors [i] = cp.categories [index];	
			}
		}

		// This writes the shared mesh, so every object using that mesh sees the new colors.
		meshFilter.sharedMesh.colors = colors;
	}
}
