/*
 * Builds an array of the given length with every element set to one value.
 */
namespace SVGImporter.Utils {
	public class SVGArrayUtils {
		public static T[] CreatePreinitializedArray<T>(T value, int length){
			T[] array = new T[length];
			for (int i = 0 ; i < length; ++i) {
				array[i] = value;
			}
			return array;
		}
	}
}
