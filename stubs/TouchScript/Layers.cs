// Stand-in for TouchScript's TouchLayer and CameraLayer2D (TouchScript.Layers, older API): hit-testing through a camera and 2D colliders, projection.
using System.Collections.Generic;
using TouchScript.Hit;
using UnityEngine;

namespace TouchScript.Layers
{
    public class TouchLayer : MonoBehaviour
    {
        internal static readonly List<TouchLayer> all = new List<TouchLayer>();

        protected virtual void OnEnable() { if (!all.Contains(this)) all.Add(this); }
        protected virtual void OnDisable() { all.Remove(this); }

        internal virtual float Depth => float.MinValue;
        internal virtual TouchHit Hit(Vector2 screenPosition, Transform exclude) => null;

        /// <summary>The point on the plane under the screen position.</summary>
        public virtual Vector3 ProjectTo(Vector2 screenPosition, Plane projectionPlane)
        {
            return Project(new Ray(new Vector3(screenPosition.x, screenPosition.y, 0), Vector3.forward), projectionPlane);
        }

        protected static Vector3 Project(Ray ray, Plane plane)
        {
            float d;
            if (!plane.Raycast(ray, out d) && d == 0) return -plane.normal * plane.distance;
            return ray.origin + ray.direction * d;
        }
    }

    public class CameraLayer2D : TouchLayer
    {
        [SerializeField] protected LayerMask layerMask = -1;

        /// <summary>
        /// Only a Camera on this same object is used here, so a layer without one never hits.
        /// TouchScript's camera layers fall back to the main camera instead.
        /// </summary>
        Camera Cam => GetComponent<Camera>();

        internal override float Depth => Cam != null ? Cam.depth : float.MinValue;

        internal override TouchHit Hit(Vector2 screenPosition, Transform exclude)
        {
            var cam = Cam;
            if (cam == null || !cam.enabled || !cam.gameObject.activeInHierarchy) return null;
            var v = cam.ScreenToViewportPoint(new Vector3(screenPosition.x, screenPosition.y, 0));
            if (v.x < 0 || v.x > 1 || v.y < 0 || v.y > 1) return null;
            Vector2 world = cam.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0));
            Collider2D best = null;
            foreach (var c in Physics2D.OverlapPointAll(world, layerMask.value & cam.cullingMask))
            {
                if (c == null || (exclude != null && c.transform.IsChildOf(exclude))) continue;
                if (best == null || Above(c, best)) best = c;
            }
            return best == null ? null : new TouchHit(best.transform, new Vector3(world.x, world.y, best.transform.position.z));
        }

        // Topmost: higher sorting layer (Default without a renderer), then higher order in layer, then nearer the camera (smaller z).
        static bool Above(Collider2D a, Collider2D b)
        {
            var ra = a.GetComponent<Renderer>() ?? a.GetComponentInChildren<Renderer>();
            var rb = b.GetComponent<Renderer>() ?? b.GetComponentInChildren<Renderer>();
            int la = SortingLayer.GetLayerValueFromID(ra != null ? ra.sortingLayerID : 0), lb = SortingLayer.GetLayerValueFromID(rb != null ? rb.sortingLayerID : 0);
            if (la != lb) return la > lb;
            int oa = ra != null ? ra.sortingOrder : 0, ob = rb != null ? rb.sortingOrder : 0;
            if (oa != ob) return oa > ob;
            return a.transform.position.z < b.transform.position.z;
        }

        public override Vector3 ProjectTo(Vector2 screenPosition, Plane projectionPlane)
        {
            var cam = Cam;
            if (cam == null) return base.ProjectTo(screenPosition, projectionPlane);
            return Project(cam.ScreenPointToRay(new Vector3(screenPosition.x, screenPosition.y, 0)), projectionPlane);
        }
    }
}
