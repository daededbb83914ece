/*
 * Returns the iOS device type by reading Core.IOSType.
 */
using UnityEngine;

namespace Daltevio
{
	
	public static class TBIOSDeviceType
	{
		
		private const float iPadAspectRatio = 1.33f;
		
		public static IOSType GetIOSType()
		{ 
			return Core.IOSType;
		}
		
	}
	
}
