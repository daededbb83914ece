/*
 * Records and reapplies the colour of a renderer's material, using the Renderer on this object
 * when none is set. Before each serialize the cached _color is refreshed from sharedMaterial and
 * written as r, g, b and a under "renderer". deserialize fills the cache from those four numbers
 * and pushes the colour back to the renderer.
 */
using UnityEngine;

public class SerializeStateRenderer : SerializeStateAbstract, ISerializeState
{
    [Header("If none is set, will default to the renderer on this object")]
    public Renderer serializeObject;

    private Color _color;

    public override void Awake()
    {
        base.Awake();

        if (serializeObject == null)
        {
            // This stays null if the object has no Renderer; the null checks below then keep the
            // other methods from touching it.
            serializeObject = gameObject.GetComponent<Renderer>();
        }

        matchCacheToCurrent();
    }

    #region transform current values to serialized

    public void matchCacheToCurrent()
    {
        if (serializeObject != null)
        {
            _color = serializeObject.sharedMaterial.color;
        }
    }

    #endregion transform current values to serialized

    #region transform serialized values to current

    public void matchCurrentToCache()
    {
        // Writing through material gives this renderer its own copy, so the shared asset and any
        // other renderers keep their colour; the equality check skips making that copy when
        // nothing changed.
        if (serializeObject != null && serializeObject.sharedMaterial.color != _color)
        {
            serializeObject.material.color = _color;
        }
    }
    #endregion transform serialized values to current

    #region implementation

    public override void serialize(JSONObject obj)
    {
        if (serializationEnabled)
        {
            JSONObject renderer = new JSONObject();
            obj.AddField("renderer", renderer);

            matchCacheToCurrent();

            renderer.AddField("r", _color.r);
            renderer.AddField("g", _color.g);
            renderer.AddField("b", _color.b);
            renderer.AddField("a", _color.a);
        }
    }

    public override void deserialize(JSONObject obj)
    {
        if (serializationEnabled)
        {
            JSONObject renderer = obj ["renderer"];

            if (renderer != null)
            {
                JSONObject r = renderer ["r"];
                JSONObject g = renderer ["g"];
                JSONObject b = renderer ["b"];
                JSONObject a = renderer ["a"];

                // All four channels must be present, otherwise the cached colour is left as it
                // was.
                if (r != null && g != null && b != null && a != null)
                {
                    _color.r = r.f;
                    _color.g = g.f;
                    _color.b = b.f;
                    _color.a = a.f;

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

        return _color != serializeObject.sharedMaterial.color;
    }
    #endregion implementation
}
