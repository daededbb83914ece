using UnityEngine;

namespace UnityToolbag
{
    /// <summary>
    /// Component with a sorting layer selection.
    /// </summary>
    [AddComponentMenu("UnityToolbag/Sorting Layer Exposed")]
    public class SortingLayerExposed : MonoBehaviour
    {
    }
}
