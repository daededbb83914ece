/*
 * Base for components that snapshot part of an object's state into a JSONObject and put it back
 * later. Awake registers the concrete type with the shared factory. save has the subclass
 * serialize into a fresh object kept in _saved, and restore hands that same object to deserialize.
 */
using UnityEngine;

public abstract class SerializeStateAbstract : MonoBehaviour, ISerializeState
{
    public bool serializationEnabled
    {
        get { return _serializationEnabled; }
        set { _serializationEnabled = value; }
    }

    protected JSONObject _saved;

    [Header("Optionally turn off serialization for this object")]
    public bool _serializationEnabled = true;

    [Header("Optionally turn off file specific serialization for this object")]
    public bool _shouldSaveToFile = true;

    // Use this for initialization
    public virtual void Awake()
    {
        SerializeStateFactory.instance().registerStateSerializer(this);
    }

    public virtual void save()
    {
        _saved = new JSONObject();
        serialize(_saved);
    }

    public virtual void restore()
    {
        // Until save has run once, restore does nothing.
        if (_saved != null)
        {
            deserialize(_saved);
        }
    }

    public virtual string serializationType()
    {
        // This is the same string the factory uses as its key, so a stored name can be looked up
        // again with typeForKey.
        return GetType().ToString();
    }

    public virtual void serialize(JSONObject obj)
    {
    }

    public virtual void deserialize(JSONObject obj)
    {
    }

    public virtual bool shouldUpdate()
    {
        return true;
    }

    public virtual bool shouldSaveToFile()
    {
        return _shouldSaveToFile;
    }
}
