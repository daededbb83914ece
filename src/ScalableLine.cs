/*
 * Every LateUpdate, stretches this object between two anchor points: it centres it midway, rotates
 * it to the connecting direction, and scales its local y to the distance. Each anchor is a local
 * point on LeftTarget or RightTarget, and a missing target falls back to this object's own
 * position.
 */
using UnityEngine;

public class ScalableLine : MonoBehaviour
{
    public Vector2 RightTargetAnchor;
    public Vector2 LeftTargetAnchor;

    public Transform LeftTarget;
    public Transform RightTarget;

    [HideInInspector]
    [SerializeField]
    public float BaseLength = 1;

    public Vector2 SourceWorldPostion
    {
        get
        {
            if (!LeftTarget)
                return transform.position;

            return LeftTarget.localToWorldMatrix.MultiplyPoint(LeftTargetAnchor);
        }
    }

    public Vector2 TargetWorldPosition
    {
        get
        {
            if (!RightTarget)
                return transform.position;

            return RightTarget.localToWorldMatrix.MultiplyPoint(RightTargetAnchor);
        }
    }

    public void Start()
    {
        
    }

    public void LateUpdate()
    {
        var pos = TargetWorldPosition - SourceWorldPostion;
        var length = pos.magnitude;

        var position = (TargetWorldPosition + SourceWorldPostion) / 2;
        transform.position = position;

        transform.rotation = Quaternion.Euler(0, 0, pos.Angle() - 90);

        var parent = transform.parent ? transform.parent.lossyScale.y : 1f;
        // BaseLength is the object's length at y scale 1. Dividing by the parent's lossy y scale
        // keeps the world length right: length 4, BaseLength 2 and parent scale 2 give a local y
        // scale of 1.
        transform.localScale = new Vector3(transform.localScale.x, length / BaseLength / parent, transform.localScale.z);
    }
}
