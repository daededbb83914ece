/*
 * Static 2D geometry helpers: a signed point-to-line distance, a variant that shares the line's
 * coefficients across two points, and a rotation about the origin in degrees. The methods are pure
 * functions of their arguments with no shared state. The sign of a distance tells which side of
 * the directed line from lineStart to lineEnd the point lies on.
 */
using UnityEngine;

namespace TouchScript.Utils.Geom
{
    /// <summary>
    /// Class with geometry helpers.
    /// </summary>
    public static class TwoD
    {

        /// <summary>
        /// Calculates a signed distance between the line and a point.
        /// </summary>
        /// <param name="lineStart">The line start.</param>
        /// <param name="lineEnd">The line end.</param>
        /// <param name="point">The point.</param>
        /// <returns>Signed distance from the line to the point.</returns>
        public static float PointToLineDistance(Vector2 lineStart, Vector2 lineEnd, Vector2 point)
        {
            var dx = lineEnd.x - lineStart.x;
            var dy = lineEnd.y - lineStart.y;
            // Example: for the line (0,0) to (1,0) and the point (0,1), dx=1 and dy=0, so the
            // numerator is -1 and the length is 1, giving -1. Points left of the line's direction
            // come out negative and points to the right come out positive. When lineStart equals
            // lineEnd the divisor is zero and the float result is not finite.
            return (dy * point.x - dx * point.y + lineEnd.x * lineStart.y - lineEnd.y * lineStart.x) / Mathf.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Calculates a signed distance between the line and two points.
        /// </summary>
        /// <param name="lineStart">The line start.</param>
        /// <param name="lineEnd">The line end.</param>
        /// <param name="point1">First point.</param>
        /// <param name="point2">Second point.</param>
        /// <param name="dist1">Out: signed distance from the line to the first point.</param>
        /// <param name="dist2">Out: signed distance from the line to the second point.</param>
        public static void PointToLineDistance2(Vector2 lineStart, Vector2 lineEnd, Vector2 point1, Vector2 point2, out float dist1, out float dist2)
        {
            var dx = lineEnd.x - lineStart.x;
            var dy = lineEnd.y - lineStart.y;
            // c and g depend only on the line, so they are computed once and reused for both
            // points. The results equal two separate calls to PointToLineDistance.
            var c = lineEnd.x * lineStart.y - lineEnd.y * lineStart.x;
            var g = Mathf.Sqrt(dx * dx + dy * dy);

            dist1 = (dy * point1.x - dx * point1.y + c) / g;
            dist2 = (dy * point2.x - dx * point2.y + c) / g;
        }

        /// <summary>
        /// Rotates the point around Vector2.zero by the angle given.
        /// </summary>
        /// <param name="point">Point to rotate.</param>
        /// <param name="angle">The rotation angle.</param>
        /// <returns>Rotate point.</returns>
        public static Vector2 Rotate(Vector2 point, float angle)
        {
            // The angle is in degrees, and positive values turn counterclockwise in a y-up frame.
            // For example, (1,0) rotated by 90 gives (cos 90, sin 90), about (0,1).
            var rad = angle * Mathf.Deg2Rad;
            var cos = Mathf.Cos(rad);
            var sin = Mathf.Sin(rad);
            var vec = new Vector2(point.x * cos - point.y * sin, point.x * sin + point.y * cos);
            return vec;
        }
    }
}
