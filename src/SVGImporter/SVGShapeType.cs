/*
 * Shape geometry kinds: none, fill, stroke, or antialiasing.
 */
namespace SVGImporter {

	public enum SVGShapeType {
		NONE,
		FILL,
		STROKE,
		ANTIALIASING
	}
}
