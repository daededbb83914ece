/*
 * Serializable, growable 2D Catmull-Rom path that passes through every stored point. Virtual end
 * points mirrored from the first and last pairs are supplied on demand, so Interp, and distance
 * which samples it, need at least two points.
 */
using UnityEngine;
using System.Collections.Generic;
using Daltevio;

[System.Serializable]
public class TBDynamic2DSpline
{
	[System.Serializable]
	public class SplinePoint
	{
		public Vector2 position;
		public SplinePoint(Vector2 pt)
		{
			position = pt;
		}
	}

	public List<SplinePoint> points = new List<SplinePoint>();

	Vector2 lastPoint()
	{
		return points[points.Count - 1].position + (points[points.Count - 1].position - points[points.Count - 2].position);
	}

	Vector2 firstPoint()
	{
		return points[0].position + (points[0].position - points[1].position);
	}

	public SplinePoint pointAt(int i)
	{
		return points[i];
	}

	public SplinePoint addPoint(Vector2 pt)
	{
		var newPoint = new SplinePoint(pt);
		points.Add(newPoint);
		return newPoint;
	}

	public float distance(float accuracy = 1)
	{
		accuracy = Mathf.Clamp(accuracy, 1, 100); 
		// Chord-sum length estimate using Count×accuracy steps; accuracy is clamped to 1..100 and
		// the final sample is capped at t 1.
		var step = 1.0f / (points.Count * accuracy);
		float t = 0;
		float ret = 0;
		while (t < 1.0f)
		{
			ret += (Interp(Mathf.Min(1.0f, t + step)) - Interp(t)).magnitude;
			t += step;
		}
		return ret;
	}

	public int count()
	{
		return points.Count;
	}

	public void clear()
	{
		points.Clear();
	}

	Vector2 _pointAt(int i)
	{
		// Index 0 and indexes past Count return the mirrored virtual ends; 1..Count map to
		// points[i−1].
		if (i <= 0)
			return firstPoint();
		if (i > points.Count)
			return lastPoint();
		return points[i - 1].position;
	}

	public Vector2 Interp(float t)
	{
		int numSections = points.Count - 1;
		// E.g. 3 points give 2 sections; t 0.75 picks section 1 at u 0.5, blending points[0],
		// points[1], points[2] and the virtual end.
		int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
		float u = t * numSections - currPt;

		Vector2 a = _pointAt(currPt + 0);
		Vector2 b = _pointAt(currPt + 1);
		Vector2 c = _pointAt(currPt + 2);
		Vector2 d = _pointAt(currPt + 3);

		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}
}
