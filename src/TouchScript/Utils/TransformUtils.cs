/*
 * Converts world-space positions, directions and vectors into the space a transform's
 * localPosition lives in: its parent's space, or world space for a root. Positions and directions
 * use Unity's built-in inverse transforms of the parent. Free vectors walk up the parent chain
 * recursively, undoing each rotation and scale without applying any translation.
 */
namespace TouchScript.Utils
{

    using UnityEngine;

    /// <summary>
    /// Helpers to work with transforms.
    /// </summary>
    internal static class TransformUtils
    {
        /// <summary>
        /// Converts global coordinates to transform local coordinates.
        /// </summary>
        /// <param name="transform">Transform.</param>
        /// <param name="global">Global point.</param>
        public static Vector3 GlobalToLocalPosition(Transform transform, Vector3 global)
        {
            return transform.parent == null ? global : transform.parent.InverseTransformPoint(global);
        }

        /// <summary>
        /// Converts global direction to transform local coordinates.
        /// </summary>
        /// <param name="transform">Transform.</param>
        /// <param name="global">Global direction.</param>
        public static Vector3 GlobalToLocalDirection(Transform transform, Vector3 global)
        {
            return transform.parent == null ? global : transform.parent.InverseTransformDirection(global);
        }

        /// <summary>
        /// Converts global vector to transform local coordinates.
        /// </summary>
        /// <param name="transform">Transform.</param>
        /// <param name="global">Global vector.</param>
        public static Vector3 GlobalToLocalVector(Transform transform, Vector3 global)
        {

            var p = transform.parent;

            // Root transform
            if (p == null) return global;

            // Parent's local scale
            var scale = p.localScale;

            // Recurses to the root first, so the vector is expressed in the grandparent's space
            // before this parent's rotation and scale are undone. Example: a parent scaled (2,2,2)
            // with no rotation, sitting under a root, maps world (4,0,0) to (2,0,0).
            var local = GlobalToLocalVector(p, global);
            local = Quaternion.Inverse(p.localRotation) * local;

            // Division is done here to avoid division by zero (generates NaNs)
            local.x = Mathf.Approximately(scale.x, 0f) ? 0 : local.x / scale.x;
            local.y = Mathf.Approximately(scale.y, 0f) ? 0 : local.y / scale.y;
            local.z = Mathf.Approximately(scale.z, 0f) ? 0 : local.z / scale.z;

            return local;
        }
    }
}
