/*
 * Records and reapplies whether a target GameObject is active, using this component's own object
 * when no target is set. Awake caches the current flag. serialize refreshes that cache and writes
 * it under "gameObject"/"active", and deserialize reads it back into the cache and applies it with
 * SetActive.
 */
using UnityEngine;

public class SerializeStateGameObject : SerializeStateAbstract, ISerializeState
{
    [Header("If none is set, will default to this object")]
    public GameObject serializeObject;

    private bool _active;

    public override void Awake()
    {
        base.Awake();

        if (serializeObject == null)
        {
            serializeObject = gameObject;
        }

        // Seeding the cache here means shouldUpdate reports no change until the active flag later
        // differs.
        matchCacheToCurrent();
    }

    #region transform current values to serialized

    public void matchCacheToCurrent()
    {
        if (serializeObject != null)
        {
            _active = serializeObject.activeSelf;
        }
    }

    #endregion transform current values to serialized

    #region transform serialized values to current

    public void matchCurrentToCache()
    {
        if (serializeObject != null)
        {
            serializeObject.SetActive(_active);
        }
    }
    #endregion transform serialized values to current

    #region implementation

    public override void serialize(JSONObject obj)
    {
        if (serializationEnabled)
        {
            JSONObject objects = new JSONObject();
            obj.AddField("gameObject", objects);

            matchCacheToCurrent();

            objects.AddField("active", _active);
        }
    }

    public override void deserialize(JSONObject obj)
    {
        if (serializationEnabled)
        {
            JSONObject objects = obj ["gameObject"];

            if (objects != null)
            {
                JSONObject jActive = objects ["active"];
                if (jActive != null)
                {
                    // A node without "active" leaves both the cache and the object untouched.
                    _active = jActive.b;

                    matchCurrentToCache();
                }
            }
        }
    }

    public override bool shouldUpdate()
    {
        if (serializeObject == null)
        {
            return false;
        }

        // True only when the live flag has moved away from the last cached value, e.g. the cache
        // holds true and the object has since been deactivated.
        return _active != serializeObject.activeSelf;
    }
    #endregion implementation
}
