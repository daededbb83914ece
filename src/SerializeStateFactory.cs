/*
 * A single shared registry that maps each serializer's type name, as given by Type.ToString, to
 * its runtime Type; components fill it as they wake and callers look types up by name.
 */
using System;
using System.Collections.Generic;

public class SerializeStateFactory
{
    private static SerializeStateFactory _instance;
    // map of type name to runtime classes
    private Dictionary<string, System.Type> _types = new Dictionary<string, System.Type>();

    public static SerializeStateFactory instance()
    {
        if (_instance == null)
        {
            _instance = new SerializeStateFactory();
        }
        return _instance;
    }

    public void registerStateSerializer(ISerializeState serializeState)
    {
        Type type = serializeState.GetType();
        string typeKey = type.ToString();
        // Assignment through the indexer means a second component of the same type just overwrites
        // its own entry.
        _types [typeKey] = type;
    }

    public Type typeForKey(string key)
    {
        Type result;
        // A key that was never registered leaves result null.
        _types.TryGetValue(key, out result);
        return result;
    }

    public void destroy()
    {
        // The next instance() call then builds a registry with an empty map.
        _instance = null;
    }
}
