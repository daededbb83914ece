/*
 * Returns an existing component of the requested type, or adds one if none is present, by generic
 * type or by runtime Type.
 */
using UnityEngine;
using System;

public static class GameObjectExtended
{
    public static T GetOrAddComponent<T>(this GameObject child) where T : Component
    {
        T result = child.GetComponent<T>();
        // GetComponent also matches subclasses, so an existing derived component is returned
        // instead of adding the exact type.
        if (result == null)
        {
            result = child.AddComponent<T>();
        }
        return result;
    }
    public static Component GetOrAddComponent(this GameObject child, Type type)
    {
        Component result = child.GetComponent(type);
        if (result == null)
        {
            result = child.AddComponent(type);
        }
        return result;
    }
}
