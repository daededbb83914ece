/*
 * Declares an empty property attribute that carries no data and is used only as a marker.
 */
using UnityEngine;

public class StateUUIDAttribute : PropertyAttribute
{
	public StateUUIDAttribute()
	{
		
	}
}
