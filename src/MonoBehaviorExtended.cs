/*
 * Adds GetOrAddComponent extension methods to any Component, in a generic and a System.Type form.
 * Each method looks for a component of the requested type on the same GameObject and adds one only
 * when the lookup finds none, so the caller always gets an instance back.
 */
using UnityEngine;

/// <summary>
/// Component extension methods that get or add components
/// </summary>
public static class MonoBehaviorExtended
{
	/// <summary>
	/// Gets or adds component to the child object and returns the instance
	/// </summary>
	/// <returns>The add component.</returns>
	/// <param name="child">Component object.</param>
	/// <typeparam name="T">Component type.</typeparam>
	public static T GetOrAddComponent<T>(this Component child) where T: Component
	{
		T result = child.GetComponent<T>();

		if (result == null) 
		{
			result = child.gameObject.AddComponent<T>();
		}

		return result;
	}

	/// <summary>
	/// Gets or adds component to the child object and returns the instance
	/// </summary>
	/// <returns>The add component.</returns>
	/// <param name="child">Component object.</param>
	/// <param name="type">Component type</param>
	public static Component GetOrAddComponent(this Component child, System.Type type) 
	{
		Component result = child.GetComponent(type);
		
		if (result == null) 
		{
			// The component is added to the owning GameObject because a Component cannot hold
			// other components itself.
			result = child.gameObject.AddComponent(type);
		}
		
		return result;
	}
}
