/*
 * Catmull-Rom curve through a point array whose first and last entries only steer the ends. The
 * constructor can pad the ends by mirroring. If the second and second-to-last points match, it
 * treats the path as a closed loop and wraps the outer points.
 */
using UnityEngine;
using System;

public class TBCRSpline
{
	public Vector3[] pts;

	public TBCRSpline (Vector3[] pts, bool formatPath = false)
	{
		if (formatPath) {
			this.pts = new Vector3[pts.Length + 2];
			Array.Copy (pts, 0, this.pts, 1, pts.Length);
			this.pts [0] = this.pts [1] + (this.pts [1] - this.pts [2]);
			this.pts [this.pts.Length - 1] = this.pts [this.pts.Length - 2] + (this.pts [this.pts.Length - 2] - this.pts [this.pts.Length - 3]);
		} else {
			this.pts = new Vector3[pts.Length];
			Array.Copy (pts, this.pts, pts.Length);
		}

		if (this.pts [1] == this.pts [this.pts.Length - 2]) {
			Vector3[] tmpLoopSpline = new Vector3[this.pts.Length];
			Array.Copy (this.pts, tmpLoopSpline, this.pts.Length);
			tmpLoopSpline [0] = tmpLoopSpline [tmpLoopSpline.Length - 3];
			tmpLoopSpline [tmpLoopSpline.Length - 1] = tmpLoopSpline [2];
			this.pts = new Vector3[tmpLoopSpline.Length];
			Array.Copy (tmpLoopSpline, this.pts, tmpLoopSpline.Length);
		}
	}

	public Vector3 Interp (float t)
	{
		int numSections = pts.Length - 3;
		// Maps t 0..1 across pts.Length−3 sections; with 6 points, t 0.5 gives section 1 at u 0.5
		// using pts[1..4], and t 1 stays in the last section at u 1.
		int currPt = Mathf.Min (Mathf.FloorToInt (t * numSections), numSections - 1);
		float u = t * numSections - currPt;

		Vector3 a = pts [currPt];
		Vector3 b = pts [currPt + 1];
		Vector3 c = pts [currPt + 2];
		Vector3 d = pts [currPt + 3];

		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}
}
