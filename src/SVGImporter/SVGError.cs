/*
 * SVG import error kinds; None is zero and so the default.
 */
namespace SVGImporter {

	public enum SVGError {
		None,
		Syntax,
		CorruptedFile,
		ClipPath,
		Symbol,
		Image,
		Mask,
		Unknown
	}
}
