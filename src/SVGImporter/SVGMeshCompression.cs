/*
 * Mesh compression levels, numbered explicitly from Off (0) to High (3).
 */
namespace SVGImporter {
	public enum SVGMeshCompression{
		Off = 0,
		Low = 1,
		Medium = 2,
		High = 3
	}
}
