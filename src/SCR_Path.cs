/*
 * Keeps a CatmullRomSpline2D in step with the ControlPoints' transforms, in this object's local
 * space, starting on Awake. UpdateSpline reallocates the spline only when the point count changes,
 * then copies the positions and refreshes the corner anchors using neighbours clamped at the ends.
 */
using UnityEngine;

public class SCR_Path : MonoBehaviour,
	IControlPoints {
	public CatmullRomSpline2D Curve;
	
	[Space(5)]
	public SCR_ControlPoint[] ControlPoints = new SCR_ControlPoint[0];
	
	SCR_ControlPoint[] IControlPoints.ControlPoints
	{
		get { return ControlPoints; }
	}
	
	public void Awake()
	{
		UpdateSpline();
	}

	public void UpdateSpline()
	{
		// Don't re-create the points when not needed.
		if(Curve == null || Curve.Points.Length != ControlPoints.Length)
		{
			// A new spline starts with empty corner data, which the loop below refills.
			Curve = new CatmullRomSpline2D(new Vector2[ControlPoints.Length]);
		}
		
		for(int i = 0; i < ControlPoints.Length; i++)
		{
			var target = ControlPoints[i % ControlPoints.Length];
			Curve.Points[i] = transform.worldToLocalMatrix.MultiplyPoint(target.transform.position);
		}

		for(int i = 0; i < ControlPoints.Length; i++)
		{
			Curve.UpdatePointData(transform, i,
				SamplePoint(i-2),
				SamplePoint(i-1),
				SamplePoint(i),
				SamplePoint(i+1),
				SamplePoint(i+2));
		}
	}
	
	private SCR_ControlPoint SamplePoint(int i)
	{
		i = Mathf.Clamp(i, 0, ControlPoints.Length - 1);
		return ControlPoints[i];
	}
}
