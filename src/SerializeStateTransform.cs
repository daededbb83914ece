/*
 * Records and reapplies a transform's local 2D pose: x and y position, rotation about z, and x and
 * y scale. serialize refreshes the cache from the live transform and writes five numbers under
 * "transform". deserialize rebuilds the cache from them, flattening depth, and matchCurrentToCache
 * applies it.
 */
using UnityEngine;

public class SerializeStateTransform : SerializeStateAbstract, ISerializeState
{
    [Header("If none is set, will default to the transform on this object")]
    public Transform serializeObject;

    private Vector3 _pos;
    private float _rotation;
    private Vector3 _scale;

    public override void Awake()
    {
        base.Awake();

        if (serializeObject == null)
        {
            serializeObject = transform;
        }

        matchCacheToCurrent();
    }

    #region transform current values to serialized

    public void matchCacheToCurrent()
    {
        if (serializeObject != null)
        {
            _pos = serializeObject.localPosition;
            // Only the z Euler angle is kept, and Unity reads it back in the range 0 to 360, so
            // tilts about x or y are lost on restore.
            _rotation = serializeObject.localEulerAngles.z;
            _scale = serializeObject.localScale;
        }
    }

    #endregion transform current values to serialized

    #region transform serialized values to current

    public void matchCurrentToCache()
    {
        if (serializeObject != null)
        {
            serializeObject.localPosition = _pos;
            serializeObject.localScale = _scale;
            // Rotation is rebuilt from the z angle alone; e.g. a stored 90 becomes a quarter turn
            // about z, with x and y rotation set to zero.
            serializeObject.localRotation = Quaternion.Euler(0, 0, _rotation);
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

            objects.AddField("x", _pos.x);
            objects.AddField("y", _pos.y);
            objects.AddField("r", _rotation);
            objects.AddField("sx", _scale.x);
            objects.AddField("sy", _scale.y);
        }
    }

    public override void deserialize(JSONObject obj)
    {
        if (serializationEnabled)
        {
            JSONObject objects = obj ["transform"];

            if (objects != null)
            {
                JSONObject x = objects ["x"];
                JSONObject y = objects ["y"];
                JSONObject r = objects ["r"];
                JSONObject sx = objects ["sx"];
                JSONObject sy = objects ["sy"];

                // All five keys are required; a partial snapshot changes nothing.
                if (x != null && y != null && r != null && sx != null && sy != null)
                {
                    _pos = serializeObject.localPosition;
                    _scale = serializeObject.localScale;

                    _rotation = r.f;
                    _pos.x = x.f;
                    _pos.y = y.f;
                    // Depth is forced to 0 and z scale to 1 rather than kept, so a restored object
                    // always sits on the z = 0 plane with unit depth scale.
                    _pos.z = 0;
                    _scale.x = sx.f;
                    _scale.y = sy.f;
                    _scale.z = 1;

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

        // Casting to Vector2 drops z, so changes to depth or z scale never count. Unity's Vector2
        // equality tolerates tiny differences, while rotation is compared exactly.
        return ((Vector2)_pos != (Vector2)serializeObject.localPosition || _rotation != serializeObject.localEulerAngles.z || (Vector2)_scale != (Vector2)serializeObject.localScale);
    }
    #endregion implementation
}
