// Stand-in for the SVGImporter plug-in's types that src/SVGImporter lacks: plain state holders; only what src/ calls.
using UnityEngine;

namespace SVGImporter
{
    public class SVGAsset : ScriptableObject { }

    public class SVGRenderer : MonoBehaviour
    {
        public SVGAsset vectorGraphics;
        public Color color = Color.white;
    }

    public struct SVGLayer { }

    public struct SVGPath { }

    public interface ISVGModify { }
}
