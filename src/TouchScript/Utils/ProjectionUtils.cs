/*
 * Maps a 2D screen position to a 3D point on a plane. One method casts the camera's ray through
 * the pixel; the other casts straight along +Z from the point itself. Both fall back to the same
 * point on the plane when the raycast reports no hit at distance zero.
 */
using UnityEngine;

namespace TouchScript.Utils
{
    /// <summary>
    /// Helpers to project 2D points from screen onto a plane in space.
    /// </summary>
    public static class ProjectionUtils
    {

        /// <summary>
        /// Projects a 2D point from the screen using a camera to the plane.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="camera">The camera.</param>
        /// <param name="projectionPlane">The projection plane.</param>
        /// <returns>Point projected into the 3D space on the plane.</returns>
        public static Vector3 CameraToPlaneProjection(Vector2 position, Camera camera, Plane projectionPlane)
        {
            var dist = 0f;
            var ray = camera.ScreenPointToRay(position);
            var hit = projectionPlane.Raycast(ray, out dist);
            // Plane.Raycast leaves dist at 0 when the ray runs parallel to the plane. In that case
            // the result is -normal*distance, the point of the plane nearest the world origin. A
            // miss with a negative dist skips this branch and still goes through the ray formula
            // below.
            if (!hit && dist == 0) return -projectionPlane.normal * projectionPlane.distance;
            return ray.origin + ray.direction * dist;
        }

        /// <summary>
        /// Projects 2D point to 3D along Z coordinate.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="projectionPlane">The projection plane.</param>
        /// <returns>3D point projected along Z coordinate.</returns>
        public static Vector3 ScreenToPlaneProjection(Vector2 position, Plane projectionPlane)
        {
            var dist = 0f;
            // The screen position is used directly as x and y with z at 0. The result keeps those
            // x and y values and takes only the z at which the plane crosses that spot.
            var ray = new Ray((Vector3)position, Vector3.forward);
            var hit = projectionPlane.Raycast(ray, out dist);
            if (!hit && dist == 0) return -projectionPlane.normal * projectionPlane.distance;
            return ray.origin + new Vector3(0, 0, dist);
        }
    }
}
