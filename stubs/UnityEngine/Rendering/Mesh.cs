// Stand-in for UnityEngine's Mesh (real data and bounds), MeshFilter (own copy on first .mesh) and TextMesh (text block size estimated).
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        // Arrays are replaced, never changed in place: getters hand out copies, as Unity's do.
        Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
        Vector2[] m_UV = new Vector2[0], m_UV2 = new Vector2[0], m_UV3 = new Vector2[0];
        Color[] m_Colors = new Color[0];
        int[] m_Triangles = new int[0];
        Bounds m_Bounds;
        [System.NonSerialized] internal Object owner;

        public Mesh() { }
        internal Mesh Copy() => new Mesh
        {
            name = name, m_Vertices = m_Vertices, m_Normals = m_Normals, m_UV = m_UV, m_UV2 = m_UV2, m_UV3 = m_UV3,
            m_Colors = m_Colors, m_Triangles = m_Triangles, m_Bounds = m_Bounds
        };

        static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();
        public Vector3[] vertices { get { return Copy(m_Vertices); } set { m_Vertices = Copy(value); } }
        public Vector3[] normals { get { return Copy(m_Normals); } set { m_Normals = Copy(value); } }
        public Vector2[] uv { get { return Copy(m_UV); } set { m_UV = Copy(value); } }
        public Vector2[] uv2 { get { return Copy(m_UV2); } set { m_UV2 = Copy(value); } }
        public Vector2[] uv3 { get { return Copy(m_UV3); } set { m_UV3 = Copy(value); } }
        public Color[] colors { get { return Copy(m_Colors); } set { m_Colors = Copy(value); } }
        public Color32[] colors32
        {
            get { var c = m_Colors ?? new Color[0]; var r = new Color32[c.Length]; for (int i = 0; i < c.Length; i++) r[i] = c[i]; return r; }
            set { var r = new Color[value == null ? 0 : value.Length]; for (int i = 0; i < r.Length; i++) r[i] = value[i]; m_Colors = r; }
        }
        // Assigning triangles recalculates the bounds, as in Unity.
        public int[] triangles { get { return Copy(m_Triangles); } set { m_Triangles = Copy(value); RecalculateBounds(); } }
        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }
        public int vertexCount => m_Vertices == null ? 0 : m_Vertices.Length;

        public void Clear()
        {
            m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_UV = new Vector2[0]; m_UV2 = new Vector2[0]; m_UV3 = new Vector2[0];
            m_Colors = new Color[0]; m_Triangles = new int[0]; m_Bounds = default(Bounds);
        }
        /// <summary>
        /// Does nothing, so vertex and triangle order stay as given, whereas Unity may reorder them
        /// for the GPU.
        /// </summary>
        public void Optimize() { }
        public void RecalculateBounds()
        {
            if (vertexCount == 0) { m_Bounds = default(Bounds); return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (var v in m_Vertices) b.Encapsulate(v);
            m_Bounds = b;
        }
        public void RecalculateNormals()
        {
            var n = new Vector3[vertexCount];
            var t = m_Triangles ?? new int[0];
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                var face = Vector3.Cross(m_Vertices[t[i + 1]] - m_Vertices[t[i]], m_Vertices[t[i + 2]] - m_Vertices[t[i]]);
                n[t[i]] += face; n[t[i + 1]] += face; n[t[i + 2]] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        // The first access copies the shared mesh into one this filter owns (a new one if there is none).
        public Mesh mesh
        {
            get
            {
                var m = sharedMesh;
                if (m != null && m.owner == this) return m;
                var copy = m == null ? new Mesh() : m.Copy();
                copy.name = (m == null ? "" : m.name) + " Instance";
                copy.owner = this;
                sharedMesh = copy;
                return copy;
            }
            set { sharedMesh = value; }
        }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    [RequireComponent(typeof(MeshRenderer))]
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1f;

        // No font is rasterised: a line is a tenth of the font size (13 when unset) tall, a character half as wide.
        internal Bounds LocalBounds()
        {
            var lines = (text ?? "").Split('\n');
            int widest = 0;
            foreach (var l in lines) widest = Mathf.Max(widest, l.Length);
            float lineHeight = characterSize * (fontSize > 0 ? fontSize : 13) / 10f;
            float w = string.IsNullOrEmpty(text) ? 0 : widest * lineHeight * 0.5f, h = string.IsNullOrEmpty(text) ? 0 : lines.Length * lineHeight;
            // The anchor index gives column (index % 3) and row (index / 3). For example, "ab\ncd"
            // with fontSize unset and characterSize 1 gives a line height of 1.3, w 1.3 and h 2.6.
            // UpperLeft (0) then centres the box at (0.65, −1.3), so the text runs right and down
            // from the origin.
            int col = (int)anchor % 3, row = (int)anchor / 3;
            return new Bounds(new Vector3(w * (0.5f - col * 0.5f), h * (row * 0.5f - 0.5f), 0), new Vector3(w, h, 0));
        }
    }
}
