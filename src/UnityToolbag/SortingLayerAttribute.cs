using UnityEngine;

namespace UnityToolbag
{
    /// <summary>
    /// Show a sorting layer selection field in the inspector.
    /// </summary>
    public class SortingLayerAttribute : PropertyAttribute
    {
    }
}
