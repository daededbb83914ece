/*
 * Adds a one-time random tilt to a flying object when tapped: the first tap of each flight turns
 * the first flip visual on Z to a value within tiltRange over one second, and each flight reset
 * undoes the Z tilt and allows another.
 */
using UnityEngine;
using DG.Tweening;

public class JetPlane_FlyingObject : FlyingObject
{
    GameObject visualParent;
    public Vector2 tiltRange;
    bool hasRotated = false;

    public override void Awake()
    {
        base.Awake();
        if (visualsToRotateOnFlip.Length > 0)
        {
            visualParent = visualsToRotateOnFlip[0];
        }
    }
    protected override void actionOnTap()
    {
        if (visualParent != null)
        {
            if (!hasRotated)
            {
                visualParent.transform
                .DORotate(new Vector3(0f, visualParent.transform.localRotation.eulerAngles.y, Random.Range(tiltRange.x, tiltRange.y)),
                1f, RotateMode.Fast);
                hasRotated = true;
            }

        }
    }
    protected override void actionOnResetFlight()
    {
        if (visualParent != null)
        {
            float currentTilt = visualParent.transform.localRotation.eulerAngles.z;
            // Rotates back by the current Z angle, keeping the Y facing set by the base reset.
            visualParent.transform.Rotate(new Vector3(0f, 0f, -1f * currentTilt));
            hasRotated = false;
        }
    }
}
