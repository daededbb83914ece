using UnityEngine;
using SVGImporter;

// Keep this seperate in case other objects do not inherit from ColorPaletteChooser. Note: the reason this class exists
//    in the first place (with the next chunk of code only calling public function, virtual called applyColor) is to
//    allow more flexability in how each game asset is represented. We can of course seperate this out into multiple
//    versions that are called later inside, but that is harder to do with GO such as VertexColorPaletteChooser.
public class ColorCategoryChooser : MonoBehaviour {
	[HideInInspector]
	public int colorCategory;
	[HideInInspector]
	public bool applyToChildren;
	public bool maintainOriginalOpacity = true;

	public virtual void applyColor(Color color) {
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer != null) {
			if (maintainOriginalOpacity) color.a = spriteRenderer.color.a;
			spriteRenderer.color = color;
		}

		SVGRenderer svgRenderer = GetComponent<SVGRenderer>();
		if (svgRenderer != null) {
			if (maintainOriginalOpacity) color.a = svgRenderer.color.a;
			svgRenderer.color = color;
		}

		VertexColorPaint vertexColorPaint = GetComponent<VertexColorPaint>();
		if (vertexColorPaint != null) {
			if (maintainOriginalOpacity) color.a = vertexColorPaint.tintColor.a;
			vertexColorPaint.tintColor = color;
		}

		ColorMeshSimple colorMesh = GetComponent<ColorMeshSimple>();
		if (colorMesh != null) {
			if (maintainOriginalOpacity) color.a = colorMesh.tintColor.a;
			colorMesh.tintColor = color;
		}
    }
}
