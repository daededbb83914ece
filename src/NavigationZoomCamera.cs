/*
 * Zooms onCamera toward this object's position, or toward a fixed world position, by tweening the
 * camera's orthographic size and position together after delay. Any assigned pan-zoom controller
 * and inverse scaling are disabled first, and nothing here enables them again.
 */
using UnityEngine;
using DG.Tweening;

public class NavigationZoomCamera: MonoBehaviour
{
    [Header("Camera Control")]
    public TBPanZoomController disableController;
    public InverseScaleByCamera disableInverseScaling;
    public Camera onCamera;
    public float delay;
    
    [Header("Other Options")]
    public bool useWorldPosition;

    [HideUnlessAttribute("useWorldPosition", false)]
    public Vector3 worldPosition;

    [Header("Animation")]
    public Ease ease = Ease.InSine;
    public float duration = 1;
    public float cameraOrthographicSize = 1;

    public void zoom()
    {
        if (disableController != null)
        {
            disableController.enabled = false;
        }
        if (disableInverseScaling != null)
        {
            disableInverseScaling.enabled = false;
        }

        Vector3 pos;
        if (useWorldPosition)
        {
            pos = worldPosition;
        }
        else
        {
            pos = transform.position;
        }   
        // Copying the camera's own z means only x and y change, so the camera keeps its depth.
        pos.z = onCamera.transform.position.z;

        // The size tween and the move tween share duration and delay, so they start and finish
        // together.
        DOTween.To(()=>onCamera.orthographicSize, x=> onCamera.orthographicSize = x, cameraOrthographicSize, duration).SetDelay(delay);
        onCamera.transform.DOMove(pos,duration).SetDelay(delay);
    }
}
