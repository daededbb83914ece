using UnityEngine;

public class CurvePath : MonoBehaviour {
	public TBDynamic2DSpline spline;

	[HideInInspector][SerializeField]
	public bool matchFirstAndLast = false;	// Whether to match the first and last points.

	[HideInInspector][SerializeField]
	public Color pathColor = Color.cyan;

	[SerializeField]
    [HideInInspector]
	public bool pathVisible = true;

	[HideInInspector][SerializeField]
	public bool matchFirstToPosition = true;

	public delegate void CurvePathPointChangedEvent(CurvePath path, int index);
	public event CurvePathPointChangedEvent CurvePathPointChanged;

	void OnEnable () {

	}

	void OnDisable () {

	}
	
	// Get the position of a point.
	public Vector2 pointAt(int index) {
		TBDynamic2DSpline.SplinePoint pt = spline.pointAt(index);

		if (pt != null) {
			return pt.position;
		}

		return Vector2.zero;
	}

	// Set the position of a point.
	public void setPointAt(int index, Vector2 pt) {
		TBDynamic2DSpline.SplinePoint temp = spline.pointAt(index);
		if (temp != null) {
			temp.position = pt;

			if (CurvePathPointChanged != null) {
				CurvePathPointChanged(this, index);
			}
		}
	}

	void OnDrawGizmosSelected()
	{
		//Check so there is more than one point
		if (pathVisible == true && spline.count() > 1) {
			float step = Mathf.Max(0.005f, 1.0f / (spline.count() * 20));		// Try to make this scale with the length of the spline.

			//Draw the Catmull-Rom spline between the points
			Vector2 previousPosition = (Vector2)transform.parent.TransformPoint(spline.Interp(0f));

			Gizmos.color = pathColor;
			for (float t = step;t < 1.0f;t += step)
			{
				Vector2 currentPosition = (Vector2)transform.parent.TransformPoint(spline.Interp(t));
				Gizmos.DrawLine(previousPosition, currentPosition);
				previousPosition = currentPosition;
			}
		}
	}
}
