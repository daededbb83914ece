// Stand-in for UnityEngine's renderers, SortingLayer and MaterialPropertyBlock: state holders; bounds from the mesh, sprite, text or points.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        [System.NonSerialized] Dictionary<string, object> block;

        public bool enabled { get; set; } = true;

        public Bounds bounds => WorldBounds();
        internal virtual Bounds WorldBounds()
        {
            Bounds local;
            if (!LocalBounds(out local)) return new Bounds(transform.position, Vector3.zero);
            return ToWorld(local, transform);
        }
        internal virtual bool LocalBounds(out Bounds b) { b = default(Bounds); return false; }
        internal static Bounds ToWorld(Bounds local, Transform t)
        {
            Vector3 min = local.min, max = local.max;
            var world = new Bounds(t.TransformPoint(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
                world.Encapsulate(t.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z)));
            return world;
        }

        // Visible when enabled, active and its bounds overlap the view of a camera.
        public bool isVisible
        {
            // Visibility is worked out when read, testing only x and y against the rectangle
            // between each camera's viewport corners, with no depth or occlusion test. Unity
            // instead reports whether any camera drew the renderer.
            get
            {
                if (!enabled || !gameObject.activeInHierarchy) return false;
                var b = bounds;
                foreach (var cam in Camera.allCameras)
                {
                    Vector3 p = cam.ViewportToWorldPoint(Vector3.zero), q = cam.ViewportToWorldPoint(Vector3.one);
                    if (b.max.x >= Mathf.Min(p.x, q.x) && b.min.x <= Mathf.Max(p.x, q.x) && b.max.y >= Mathf.Min(p.y, q.y) && b.min.y <= Mathf.Max(p.y, q.y)) return true;
                }
                return false;
            }
        }

        public Material sharedMaterial
        {
            get { return m_Materials != null && m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                var mats = m_Materials == null || m_Materials.Length == 0 ? new Material[1] : (Material[])m_Materials.Clone();
                mats[0] = value;
                m_Materials = mats;
            }
        }
        public Material[] sharedMaterials
        {
            get { return m_Materials == null ? new Material[0] : (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }
        // The first access copies the shared material into one this renderer owns, as Unity does.
        public Material material
        {
            get
            {
                var m = sharedMaterial;
                if (m == null || m.owner == this) return m;
                var copy = new Material(m) { name = m.name + " (Instance)", owner = this };
                sharedMaterial = copy;
                return copy;
            }
            set { sharedMaterial = value; }
        }

        public int sortingLayerID { get; set; }
        public string sortingLayerName { get { return SortingLayer.IDToName(sortingLayerID); } set { sortingLayerID = SortingLayer.NameToID(value); } }
        public int sortingOrder { get; set; }

        public void SetPropertyBlock(MaterialPropertyBlock properties) { block = properties == null ? null : new Dictionary<string, object>(properties.values); }
    }

    public struct SortingLayer
    {
        // There are no project settings: the layers are the game's, bottom to top, as Daltevio.TBChangeRenderSettings
        // names them; a name not among them is added on top when first used. Default keeps id 0.
        static readonly List<string> names = new List<string> { "Air", "Behind Terrain", "OnTerrain", "Default", "Robot Back",
            "Robot Back Above", "Robot Chassis", "Robot Front", "Robot Front Above", "Front of Robot", "Front of Terrain",
            "Below Draggin", "Robot Back Dragging", "Robot Chassis Dragging", "Robot Front Dragging", "Foreground" };
        const int DefaultValue = 3;
        /// <summary>
        /// For example, Air (value 0) gets id 1, Default (value 3) gets id 0 and Foreground (value
        /// 15) gets id 16. A name added later at value 16 gets id 17.
        /// </summary>
        static int Id(int value) => value == DefaultValue ? 0 : value + 1;

        public static int NameToID(string name)
        {
            int v = names.IndexOf(name ?? "");
            if (v < 0) { names.Add(name ?? ""); v = names.Count - 1; }
            return Id(v);
        }
        public static int GetLayerValueFromID(int id) => id == 0 ? DefaultValue : id - 1 < names.Count && id - 1 != DefaultValue ? id - 1 : 0;
        public static string IDToName(int id) => id == 0 || (id - 1 < names.Count && id - 1 != DefaultValue && id > 0) ? names[GetLayerValueFromID(id)] : "";
    }

    public class MeshRenderer : Renderer
    {
        internal override bool LocalBounds(out Bounds b)
        {
            var filter = GetComponent<MeshFilter>();
            if (filter != null && filter.sharedMesh != null) { b = filter.sharedMesh.bounds; return true; }
            var text = GetComponent<TextMesh>();
            if (text != null) { b = text.LocalBounds(); return true; }
            b = default(Bounds);
            return false;
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        internal override bool LocalBounds(out Bounds b)
        {
            b = sharedMesh != null ? sharedMesh.bounds : default(Bounds);
            return sharedMesh != null;
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        internal override bool LocalBounds(out Bounds b)
        {
            b = sprite != null ? sprite.bounds : default(Bounds);
            return sprite != null;
        }
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];
        public bool useWorldSpace { get; set; } = true;
        public int positionCount
        {
            get { return m_Positions == null ? 0 : m_Positions.Length; }
            set { var p = m_Positions ?? new Vector3[0]; System.Array.Resize(ref p, Mathf.Max(0, value)); m_Positions = p; }
        }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positionCount) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            m_Positions[index] = position;
        }

        /// <summary>
        /// The box takes in only the points, not the line's width, so a horizontal line has zero
        /// height, unlike Unity's bounds.
        /// </summary>
        internal override Bounds WorldBounds()
        {
            if (positionCount == 0) return new Bounds(transform.position, Vector3.zero);
            var b = new Bounds(m_Positions[0], Vector3.zero);
            foreach (var p in m_Positions) b.Encapsulate(p);
            return useWorldSpace ? b : ToWorld(b, transform);
        }
    }

    /// <summary>
    /// No trail is kept, so the bounds are a zero-size box at the transform position, where Unity's
    /// cover the trail.
    /// </summary>
    public sealed class TrailRenderer : Renderer { }

    public sealed class MaterialPropertyBlock
    {
        internal Dictionary<string, object> values = new Dictionary<string, object>();
        public bool isEmpty => values.Count == 0;
        public void Clear() => values.Clear();
        public void SetFloat(string name, float value) => values[name] = value;
        public void SetColor(string name, Color value) => values[name] = value;
        public float GetFloat(string name) { object v; return values.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
        public Color GetColor(string name) { object v; return values.TryGetValue(name, out v) && v is Color ? (Color)v : default(Color); }
    }
}
