using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[DisallowMultipleComponent]
public abstract class Visual : MonoBehaviour, IColorable
{
    public Material Material;
    public Sprite Sprite;
    [Tooltip("Control if mesh points (vertices) are updated in realtime or not")]
    public VisualUpdateStyle UpdateStyle;
    public Color Color = Color.white;

    Color IColorable.Color
    {
        get
        {
            return Color;
        }
        set
        {
            Color = value;

            if (MeshRenderer && MeshRenderer.sharedMaterial)
            {
                lastColor                  = Color;
                MeshRenderer.sharedMaterial.color = Color;
            }
        }
    }
    Component IColorable.Self
    {
        get
        {
            return this;
        }
    }

    internal Vector3[]   Points;
    internal int[]       Triangles;
    internal Vector2[]   UVs;
    internal Vector2[]   UVs2;
    internal Vector3[]   Normals;
    internal Color[]     Colors;
    internal Mesh        Mesh;
    internal MeshFilter  MeshFilter;
    internal MeshRenderer MeshRenderer;

    private bool         isCreated;

    public abstract IEnumerable<Vector3> SetPoints();
    public abstract IEnumerable<int> SetTriangles();
    public virtual IEnumerable<Vector2> SetUVs()
    {
        yield break;
    }
    public virtual IEnumerable<Vector2> SetUVs2()
    {
        yield break;
    }
    public virtual IEnumerable<Vector3> SetNormals()
    {
        yield break;
    }
    public virtual IEnumerable<Color> SetColors()
    {
        yield break;
    }
    public virtual Texture2D SetTexture()
    {
        return null;
    }
    protected virtual bool IsCopyMaterial()
    {
        return true;
    }
    public virtual void Awake()
    {
        CreateVisual();
        CreateMaterial();
    }
    public virtual bool OnWillCreateVisual()
    {
        return true;
    }
    public virtual void CreateVisual()
    {
        if (OnWillCreateVisual() == false) return;

        MeshFilter = GetComponent<MeshFilter>();
        MeshRenderer = GetComponent<MeshRenderer>();

        Mesh = new Mesh();

        MeshFilter.sharedMesh = Mesh;

        Mesh.name = transform.name + " Mesh (Instance)";

        CreatePoints();
        CreateTriangles();
        CreateUVs();
        CreateUV2s();
        CreateNormals();
        CreateColors();

        Mesh.RecalculateBounds();

        isCreated = true;
    }
    private void CreateTriangles()
    {
        CreateValues(SetDataType.SetTriangles,
                    SetTriangles(),
                    (a) =>
                    {
                        Mesh.triangles = a;
                        Triangles = a;
                    });
    }
    private void CreateUVs()
    {
        CreateValues(SetDataType.SetUVs,
                    SetUVs(),
                    (a) =>
                    {
                        Mesh.uv = a;
                        UVs = a;
                    });
    }
    private void CreateUV2s()
    {
        CreateValues(SetDataType.SetUVs,
                    SetUVs2(),
                    (a) =>
                    {
                        Mesh.uv2 = a;
                        UVs2 = a;
                    });
    }
    private void CreatePoints()
    {
        CreateValues(SetDataType.SetPoints,
                    SetPoints(),
                    (a) =>
                    {
                        Mesh.vertices = a;
                        Points = a;
                    });
    }
    private void CreateNormals()
    {
        CreateValues(SetDataType.SetNormals,
                    SetNormals(),
                    (a) =>
                    {
                        Mesh.normals = a;
                        Normals = a;
                    });
    }
    private void CreateColors()
    {
        CreateValues(SetDataType.SetColors,
                    SetColors(),
                    (a) =>
                    {
                        Mesh.colors = a;
                        Colors = a;
                    });
    }
    private void CreateValues<T>(SetDataType type,
                                        IEnumerable<T> setValues,
                                        System.Action<T[]> setTargets)
    {
        var array = setValues.ToArray();

        if (array.Length == 0)
        {
            array = null;
        }

        if (array != null)
        {
            setTargets(array);
        }
    }

    public virtual void OnWillUpdatePoints()
    {

    }

    public virtual void OnEnable()
    {
        if (isCreated == true)
        {
            UpdateVisual();
        }
    }

    private bool IsForceRefresh()
    {
        if (Application.isPlaying == false)
        {
            return true;
        }
        return false;
    }

    public void UpdateVisual()
    {
         OnWillUpdatePoints();

         if (UpdateStyle == VisualUpdateStyle.Dynamic)
         {
             var i = 0;

             foreach (var v in SetPoints())
             {
                 Points[i] = v;
                 i++;
             }

             Mesh.vertices = Points;
             Mesh.RecalculateBounds();
         }
    }
    public void UpdateUVs()
    {
        var i = 0;

        foreach (var v in SetUVs())
        {
            UVs[i] = v;
            i++;
        }

        Mesh.uv = UVs;
    }
    public void UpdateUV2s()
    {
        var i = 0;

        foreach (var v in SetUVs2())
        {
            UVs2[i] = v;
            i++;
        }

        Mesh.uv2 = UVs2;
    }

    public void SetRendererEnabled(bool value)
    {
        if (MeshRenderer != null && MeshRenderer.enabled != value)
        {
            MeshRenderer.enabled = value;
        }
    }
    public void SetRendererEnabled()
    {
        var meshRenderer = GetComponent<MeshRenderer>();

        meshRenderer.enabled = enabled;
    }
    public virtual void Reset()
    {
    }

    public virtual void LateUpdate ()
	{
		if (MeshRenderer.enabled == false) return;

		UpdateVisual ();
	}
    public void CreateMaterial()
    {
        if (Material == null) return;

        Material material;

        if (Application.isPlaying == true)
        {
            if (IsCopyMaterial() == true)
            {
                material = Instantiate(Material);
            }
            else
            {
                material = Material;
            }

            Material = material;
        }
        else
        {
            material = Instantiate(Material);
            material.name = "Generated (Do Not Edit)";
            material.hideFlags = HideFlags.DontSave;
        }

        if (Sprite)
        {
            material.mainTexture = Sprite.texture;
        }

        OnCreateMaterial(material);

        GetComponent<MeshRenderer>().sharedMaterial = material;

        OnWillRenderObject();
    }
    public virtual void OnCreateMaterial(Material material)
    {
    }
    Color? lastColor;
    Sprite lastSprite;
    public virtual void OnWillRenderObject()
    {
        if (MeshRenderer && MeshRenderer.sharedMaterial)
        {
            if (Color != lastColor)
            {
                lastColor                  = Color;
                MeshRenderer.sharedMaterial.color = Color;
            }

            if (Sprite != lastSprite || Application.isPlaying == false)
            {
                lastSprite = Sprite;
                MeshRenderer.sharedMaterial.mainTexture = Sprite == null ? null : Sprite.texture;
            }
        }
    }
}
