/*
 * Gradient use policy: always, automatic, or never.
 */
namespace SVGImporter {

	public enum SVGUseGradients {
		Always,
		Auto,
		Never
	}
}
