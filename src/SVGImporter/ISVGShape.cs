/*
 * Exposes the SVGPath array that makes up a shape.
 */
namespace SVGImporter {
	public interface ISVGShape {
		SVGPath[] shape{get;}
	}
}
