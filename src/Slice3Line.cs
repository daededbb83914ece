using UnityEngine;

using Daltevio;

/// <summary>
/// Script that maps a Slice3Horizontal object to two points.  The parent 
/// of the Slice3Horizontal will be transformed into a line between the two points.
/// </summary>
public class Slice3Line : MonoBehaviour
{
    /// <summary>
    /// The Slice3Horizontal object that this behavior controls.
    /// </summary>
    public Slice3Horizontal slice3;

    /// <summary>
    /// The point for the left end of the line.
    /// </summary>
    public Vector2 pointA;

    /// <summary>
    /// The point for the right end of the line.
    /// </summary>
    public Vector2 pointB;

    /// <summary>
    /// If true, the above points will be treated as if they were in world coordinates.
    /// Otherwise they are treated as if they are in local coordinates.
    /// </summary>
    public bool useWorldCoords;

    /// <summary>
    /// Point A in world coords.
    /// </summary>
    public Vector2 worldPointA {
        get {
            if (useWorldCoords) {
                return pointA;
            } else {
                return slice3.transform.ParentTransformPoint(pointA);
            }
        }
    }
    /// <summary>
    /// Point B in world coords.
    /// </summary>
    public Vector2 worldPointB {
        get {
            if (useWorldCoords) {
                return pointB;
            } else {
                return slice3.transform.ParentTransformPoint(pointB);
            }
        }
    }
    void Awake()
    {
        matchPointsToSlice3();
        calculate();
    }

    public void matchPointsToSlice3()
    {
        if (useWorldCoords) {
            pointA = slice3.left.transform.position;
            pointB = slice3.right.transform.position;
        } else {
            pointA = slice3.transform.ParentInverseTransformPoint(slice3.left.transform.position);
            pointB = slice3.transform.ParentInverseTransformPoint(slice3.right.transform.position);
        }
    }
    /// <summary>
    /// Calculate the position of the Slice3Horizontal between pointA and pointB.
    /// </summary>
    public void calculate()
    {
        float angle = TBMath.angleOfVector(pointB - pointA);
        slice3.transform.rotation = Quaternion.Euler(0f, 0f, angle);
        
        if (useWorldCoords) {
            slice3.left.transform.position = pointA;
            slice3.right.transform.position = pointB;
        } else {
            slice3.left.transform.position = slice3.transform.ParentTransformPoint(pointA);
            slice3.right.transform.position = slice3.transform.ParentTransformPoint(pointB);
        }
        slice3.calculateScalesAndPositions();
    }
}
