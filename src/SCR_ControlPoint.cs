/*
 * Holds a control point's style, a sharpness from 0 to 1, and internal links to its left and right
 * neighbours; it has no behaviour of its own.
 */
using UnityEngine;

public class SCR_ControlPoint : MonoBehaviour
{
    public ControlPointStyle Style;

    [Range(0, 1)]
    public float Sharpness = 1;

    internal SCR_ControlPoint LeftNeighbour;
    internal SCR_ControlPoint RightNeighbour;
}
