/*
 * Resizes and places the camera's BoxCollider every frame, in edit mode as well, so that it spans
 * the whole view either at the far clip plane or just past the near one.
 */
using System;
using UnityEngine;

namespace TouchScript.Behaviors
{
    /// <summary>
    ///     Attach this script to a camera to stretch it to whole screen or slightly infront of it.
    /// </summary>
    [RequireComponent(typeof (Camera))]
    [RequireComponent(typeof (BoxCollider))]
    [ExecuteInEditMode]
    [Obsolete("FullscreenTarget is obsolete. Please use FullscreenLayer instead.")]
    public class FullscreenTarget : MonoBehaviour
    {
        public enum TargetType
        {
            Background,
            Foreground
        }

        #region Public properties

        public TargetType Type;

        #endregion

        #region Unity methods

        private void Awake()
        {
            Debug.LogWarning("FullscreenTarget is obsolete. Please use FullscreenLayer instead.");
        }

        private void Update()
        {
            var coll = GetComponent<BoxCollider>();
            var cam = GetComponent<Camera>();

            // Gives the view height at distance 1: fieldOfView/360*PI is half the vertical angle
            // in radians, so 60 degrees gives 2*tan(30°) ≈ 1.155, or about 1155 units at a far
            // plane of 1000.
            var height = 2f*Mathf.Tan(cam.fieldOfView/360*Mathf.PI);
            if (Type == TargetType.Background)
            {
                height *= cam.farClipPlane;
                coll.center = new Vector3(0, 0, cam.farClipPlane);
            }
            else if (Type == TargetType.Foreground)
            {
                height *= cam.nearClipPlane + 0.0051f;
                coll.center = new Vector3(0, 0, cam.nearClipPlane + 0.0051f);
                    // Slightly in front of the near clipping plane
            }
            // Width follows the screen aspect, e.g. at 1920x1080 it is about 1.78 times the
            // height, and the collider is 0.01 deep.
            var width = (float) Screen.width/Screen.height*height;
            coll.size = new Vector3(width, height, 0.01f);
        }

        #endregion
    }
}
