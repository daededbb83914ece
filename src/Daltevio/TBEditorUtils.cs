/*
 * Debug line-drawing helper for marking points.
 */
using System.Diagnostics;

using UnityEngine;

using Debug = UnityEngine.Debug;

namespace Daltevio {
    public class TBEditorUtils {

        /// <summary>
        /// Conditional removes every call when UNITY_EDITOR is not defined. Draws a plus sign of
        /// four lines from the point flattened to z = 0; a null color means white.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public static void DrawPoint(Vector3 point, Color? color = null, float radius = .25f, float duration = 0f) {
            point.z = 0f;
            Color tintColor = color.HasValue ? color.Value : Color.white;
            float rad = radius;
            Debug.DrawLine(point, point + (Vector3.up * rad), tintColor, duration);
            Debug.DrawLine(point, point - (Vector3.up * rad), tintColor, duration);
            Debug.DrawLine(point, point + (Vector3.right * rad), tintColor, duration);
            Debug.DrawLine(point, point - (Vector3.right * rad), tintColor, duration);
        }
    }
}
