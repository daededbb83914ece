/*
 * Copies the local positions of one curve line's control points onto another line, negating x so
 * the second line mirrors the first about its local y axis. Awake caches both arrays, and Mirror
 * writes them pairwise by index.
 */
using UnityEngine;

/// <summary>
/// Copies each control point on one line to the opposite side
/// </summary>
public class CONTENT_MirrorTransforms : MonoBehaviour {

	[HideInInspector]
	public SCR_ControlPoint[] TargetControlPoints = new SCR_ControlPoint[0];
	[HideInInspector]
	public SCR_ControlPoint[] OwnControlPoints = new SCR_ControlPoint[0];

	public SCR_CurveLine LineToMirrorFrom;
	public SCR_CurveLine LineToMirrorTo;

	public void Awake()
	{
		// Points are paired by index, so point i on the source line drives point i on this line;
		// if the lengths differ, Awake only logs an error.
		TargetControlPoints = LineToMirrorFrom.ControlPoints;
		OwnControlPoints = LineToMirrorTo.ControlPoints;

		if (TargetControlPoints.Length != OwnControlPoints.Length)
		{
			Debug.LogError("control poitns lengths don't match");
		}
	}
	
	public void Mirror()
	{
		for (int i = 0; i < OwnControlPoints.Length; i++)
		{
			// Example: a source local position (1.5, 2, 3) becomes (-1.5, 2, 0), because z is
			// always written as zero.
			OwnControlPoints[i].transform.localPosition = new Vector3(-1 * TargetControlPoints[i].transform.localPosition.x, TargetControlPoints[i].transform.localPosition.y, 0);
		}
	}
}
