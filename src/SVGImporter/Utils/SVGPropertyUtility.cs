/*
 * Each setter writes the new value through its ref parameter only if it differs from the current
 * one, and returns true exactly when it wrote.
 */
using UnityEngine;

namespace SVGImporter.Utils{

	public static class SVGPropertyUtility {
		public static bool SetColor(ref Color currentValue, Color newValue){
			if(currentValue.r == newValue.r && currentValue.g == newValue.g && currentValue.b == newValue.b && currentValue.a == newValue.a) return false;
			currentValue = newValue;
			return true;
		}
		
		public static bool SetStruct<T>(ref T currentValue, T newValue) where T:struct{
			if(currentValue.Equals(newValue)) return false;
			currentValue = newValue;
			return true;
		}
		
		public static bool SetClass<T>(ref T currentValue, T newValue) where T:class{
			// Two nulls count as unchanged, while a null current value with a non-null new one is
			// always a change.
			if((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue))) return false;
			currentValue = newValue;
			return true;
		}
	}
}
