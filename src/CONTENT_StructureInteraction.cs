/*
 * Runs a one-time camera move on the first user interaction. Over 2 seconds it tweens the
 * orthographic size to a fraction of the pan-zoom controller's maximum, a fraction that grows with
 * building height. In parallel it raises the camera by 5 units, and both tweens use an OutBack
 * ease.
 */
using UnityEngine;
using DG.Tweening;
using Daltevio;

public class CONTENT_StructureInteraction : MonoBehaviour
{
    private const float camSizeAddPerFloor = 0.00625f;
    private const float camTargetYPos = 5f;

    public TBPanZoomController panZoomController;
    public Camera targetCamera;
    private bool _hasStartedInteraction;

    public float percentageMaxSizeByDefault = 0.65f;
    public void userInteract()
    {
        // The flag is set before the null checks, so if the controller or camera is missing, the
        // move never happens, even on later calls.
        if (!_hasStartedInteraction)
        {
            _hasStartedInteraction = true;

            if (targetCamera == null)
            {
                targetCamera = Camera.main;
            }
            if (panZoomController != null && targetCamera != null)
            {
                int floorNumber = BuildingGenerator.sharedInstance.TopFloorNumber;
                int minimiumNumberOfFloors = BuildingGenerator.sharedInstance.MinNumFloors;
                // E.g. top floor 20 and minimum 4 give 0.65 + 16 * 0.00625 = 0.75 of
                // maximumOrthoSize.
                float modifiedMaxOrthoSize = percentageMaxSizeByDefault + (floorNumber - minimiumNumberOfFloors) * camSizeAddPerFloor;
                float endSize = panZoomController.maximumOrthoSize * modifiedMaxOrthoSize;

                DOTween.To(() => targetCamera.orthographicSize, x => targetCamera.orthographicSize = x, endSize, 2.0f).SetEase(Ease.OutBack, 1f);

                Vector3 endPos = targetCamera.transform.position + new Vector3 (0, camTargetYPos, 0);
                
                DOTween.To(() => targetCamera.transform.position, x => targetCamera.transform.position = x, endPos, 2.0f).SetEase(Ease.OutBack, 1f);
            }
        }
    }
}
