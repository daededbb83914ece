/*
 * Records and reapplies a 2D rigidbody's linear and angular velocity, using the Rigidbody2D on
 * this object when none is set. serialize refreshes the cache and writes vx, vy and va under a
 * "transform" node. deserialize reads all three into the cache and sets them back on the body,
 * leaving position alone.
 */
using UnityEngine;

public class SerializeStateRigidbody2d : SerializeStateAbstract, ISerializeState
{
    [Header("If none is set, will default to the rigidbody on this object")]
    public Rigidbody2D serializeRigidbody;

    private Vector2 _velocity;
    private float _angularVelocity;

    public override void Awake()
    {
        base.Awake();

        if (serializeRigidbody == null)
        {
            serializeRigidbody = GetComponent<Rigidbody2D>();
        }

        matchCacheToCurrent();
    }

    #region transform current values to serialized

    public void matchCacheToCurrent()
    {
        if (serializeRigidbody != null)
        {
            // serialize also calls this first, so the numbers it writes are always the live values
            // at save time.
            _velocity = serializeRigidbody.velocity;
            _angularVelocity = serializeRigidbody.angularVelocity;
        }
    }

    #endregion transform current values to serialized

    #region transform serialized values to current

    public void matchCurrentToCache()
    {
        if (serializeRigidbody != null)
        {
            serializeRigidbody.velocity = _velocity;
            serializeRigidbody.angularVelocity = _angularVelocity;

        }
    }
    #endregion transform serialized values to current

    #region implementation

    public override void serialize(JSONObject obj)
    {
        if (serializationEnabled)
        {
            JSONObject objects = new JSONObject();
            obj.AddField("transform", objects);

            matchCacheToCurrent();

            // Angular velocity is a single float in Unity's 2D physics, so these three numbers
            // cover the body's whole motion.
            objects.AddField("vx", _velocity.x);
            objects.AddField("vy", _velocity.y);
            objects.AddField("va", _angularVelocity);
        }
    }

    public override void deserialize(JSONObject obj)
    {
        if (serializationEnabled)
        {
            JSONObject objects = obj ["transform"];

            if (objects != null)
            {
                JSONObject vx = objects ["vx"];
                JSONObject vy = objects ["vy"];
                JSONObject va = objects ["va"];

                // A snapshot missing any of the three keys is ignored entirely rather than partly
                // applied.
                if (vx != null && vy != null && va != null)
                {
                    matchCacheToCurrent();

                    _velocity.x = vx.f;
                    _velocity.y = vy.f;
                    _angularVelocity = va.f;

                    matchCurrentToCache();
                }
            }
        }
    }

    public override bool shouldUpdate()
    {
        if (serializeRigidbody == null)
        {
            return false;
        }

        // Floats are compared exactly, so any change counts as an update, e.g. gravity adding even
        // a tiny amount to vy since the last cache.
        return (_velocity != serializeRigidbody.velocity || _angularVelocity != serializeRigidbody.angularVelocity);
    }
    #endregion implementation
}
