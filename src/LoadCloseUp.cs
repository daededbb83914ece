/*
 * Moves a camera into a close-up view and back. ToggleCloseUp switches on the isLoaded flag.
 * Loading tweens the camera to a target position and orthographic size, shows the close-up content
 * and tray, and locks panning on the pan/zoom controller. Unloading tweens back to the saved
 * position and, optionally, the saved size, then reverses those toggles. The saved values and
 * return tweens are shared by both paths, so loading during a return keeps the original view as
 * the place to return to.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TouchScript.Gestures;
using TouchScript.Hit;

public class LoadCloseUp : MonoBehaviour
{
    public Camera TargetCamera;
    public Transform TargetCameraPosition;

    [RangeAttribute(1f, 10f)]
    [Header("Ortho Size for this CloseUp")]
    public float TargetCameraSize;

    [Header("UI Tray for this CloseUp")]
    public GameObject CloseUpTray;

    [Header("Parent of InScene CloseUp objects")]
    public GameObject CloseUpContentContainer;

    [HideInInspector]
    public TBPanZoomController PanZoomController;

    Vector3 camPosBeforeLoad;
    Vector3 targetPos;
    float camSizeBeforeLoad;
    bool isLoaded;
    Tweener returnTween, returnSizeTween;
	

    public void Awake()
    {
        if (CloseUpTray != null)
        {
            CloseUpTray.SetActive(false);
        }
    }

    public void Start()
    {
        // The target is computed once in Start and keeps the camera's own Z, so only X and Y
        // change. Moving TargetCameraPosition afterwards has no effect.
        targetPos = new Vector3(TargetCameraPosition.transform.position.x, TargetCameraPosition.transform.position.y, TargetCamera.transform.position.z);
    }

    // Toggles between the close-up and the default scene camera settings
    public void ToggleCloseUp()
    {
        if (isLoaded)
        {
            OnUnloadCloseUp(true);
        }
        else
        {
            OnLoadCloseUp();
        }
    }
	
    public void OnLoadCloseUp()
    {
        // If the camera is still tweening back from an earlier close-up, its current position is
        // mid-flight. In that case the return tween is stopped and the earlier saved position is
        // kept. Otherwise the current position becomes the one to return to.
        if (returnTween != null && returnTween.IsActive() && returnTween.IsPlaying())
        {
            returnTween.Kill();
        }
        else
        {
            camPosBeforeLoad = TargetCamera.transform.position;
        }

        // Same rule for the orthographic size: a size tween still returning keeps the size saved
        // earlier.
        if (returnSizeTween != null && returnSizeTween.IsActive() && returnSizeTween.IsPlaying())
        {
            returnSizeTween.Kill();
        }
        else
        {
            camSizeBeforeLoad = TargetCamera.orthographicSize;
        }

        isLoaded = true;
        // Position tweens over 1 s and size over 0.5 s, so the zoom finishes first.
        TargetCamera.transform.DOMove(targetPos, 1);
        DOTween.To(() => TargetCamera.orthographicSize, x => TargetCamera.orthographicSize = x, TargetCameraSize, 0.5f);

        if (CloseUpContentContainer != null)
        {
            CloseUpContentContainer.SetActive(true);
        }

        if (CloseUpTray != null)
        {
            CloseUpTray.SetActive(true);	
        }

        // Panning stays locked while the close-up is shown; OnUnloadCloseUp re-enables both axes.
        if (PanZoomController != null)
        {
            PanZoomController.allowVerticalPan = false;
            PanZoomController.allowHorizontalPan = false;
        }
    }

    public void OnUnloadCloseUp(bool setCameraSize)
    {
        // Does nothing when no close-up is loaded, so repeated unload calls are harmless.
        if (isLoaded)
        {
            returnTween = TargetCamera.transform.DOMove(camPosBeforeLoad, 1);
            // When false, the camera keeps the close-up orthographic size after returning.
            if (setCameraSize)
            {
                returnSizeTween = DOTween.To(() => TargetCamera.orthographicSize, x => TargetCamera.orthographicSize = x, camSizeBeforeLoad, 0.5f);
            }
            if (CloseUpContentContainer != null)
            {
                CloseUpContentContainer.SetActive(false);
            }

            isLoaded = false;

            if (CloseUpTray != null)
            {
                CloseUpTray.SetActive(false);
            }

            if (PanZoomController != null)
            {
                PanZoomController.allowVerticalPan = true;
                PanZoomController.allowHorizontalPan = true;
            }
        }
    }
}
