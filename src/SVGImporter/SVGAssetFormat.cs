/*
 * Output formats for SVG assets: opaque, transparent, or uGUI.
 */
namespace SVGImporter {

	public enum SVGAssetFormat {
		Opaque,
		Transparent,
		uGUI
	}
}
