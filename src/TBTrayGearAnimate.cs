/*
 * Flips a transform's z rotation between 0 and 180 degrees with a DOTween tween, and announces
 * each flip through a static event.
 */
using UnityEngine;
using DG.Tweening;

public class TBTrayGearAnimate : MonoBehaviour
{
    public delegate void GearRotatedEvent();
    public static event GearRotatedEvent GearRotated;

    public Transform transformToRotate;
    public Ease ease = Ease.InOutSine;
    public float degreesPerSecond = 360.0f;

    public void rotate()
    {
        // Flip the transform between 0 and 180 degrees
        Vector3 newLocalEulerAngles = transformToRotate.localEulerAngles;
        float oldZ = newLocalEulerAngles.z;
        // Any angle below 90 goes to 180, and any other goes to 0.
        if (newLocalEulerAngles.z < 90)
        {
            newLocalEulerAngles.z = 180;
        }
        else
        {
            newLocalEulerAngles.z = 0;
        }
        // Stops a running tween so that a repeated call starts from the current angle.
        transformToRotate.DOKill();
        // Duration grows with the angle covered: from 0 to 180 at 360 degrees per second takes 0.5
        // s.
        transformToRotate.DORotate(newLocalEulerAngles, Mathf.Abs(oldZ - newLocalEulerAngles.z) / degreesPerSecond, RotateMode.Fast).SetEase(ease);
        
        // Tell all the listeners that the gear rotated
        if (GearRotated != null)
        {
            // Raised straight away, not when the rotation finishes.
            GearRotated();
        }
    }

}
