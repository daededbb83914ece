/*
 * Evaluates a 2D Catmull-Rom curve through Points. The first and last points only guide the
 * tangents, so the curve runs from Points[1] to Points[Length-2]. For corner-style control points,
 * UpdatePointData stores anchors in PointDatas that replace the neighbour used as a tangent guide
 * on each side of that point. Interpolate and Velocity first remap t through ResampleRanges, so
 * each span gets a share of t in proportion to its chord length. The ranges are rebuilt at most
 * once per Time.time value; the NonAdaptive methods skip this remap.
 */
using System;
using UnityEngine;

public class SplinePointData2D
{
	public Vector2 LeftSegmentAnchor;
	public Vector2 RightSegmentAnchor;
}

public class CatmullRomSpline2D {
	public Vector2[] Points;
	public SplinePointData2D[] PointDatas;
	ResampleRange[] ResampleRanges;
	float lastUpdateTime = float.NaN;
	
	public CatmullRomSpline2D(params Vector2[] points)
	{
		// Points is allocated first because GeneratePointsData sizes PointDatas from its length;
		// the values are copied afterwards.
		Points = new Vector2[points.Length];

		GeneratePointsData();

		Array.Copy(points, Points, points.Length);
	}

	public void GeneratePointsData()
	{
		PointDatas = new SplinePointData2D[Points.Length];
	}

	/// <summary>
	/// Builds one range per span (Points.Length-3), so at least four points are needed.
	/// </summary>
	public void GenerateResampleRanges()
	{
		if(ResampleRanges == null || ResampleRanges.Length != Points.Length - 3)
		{
			ResampleRanges = new ResampleRange[Points.Length - 3];
		}
		
		var values = new float[Points.Length - 3];
		
		float sum = 0;
		// Calculate distances between points
		for(int i = 0; i < values.Length; i++)
		{
			var point0 = Points[i + 1];
			var point1 = Points[i + 2];
			var distance = (point0 - point1).magnitude;
			sum += distance;
			values[i] = distance;
		}
		
		// Normalize
		for(int i = 0; i < values.Length; i++)
		{
			// If all the span points coincide, sum is 0 and every share becomes NaN.
			values[i] /= sum;
		}
		
		ResampleRanges = new ResampleRange[values.Length];
		
		sum = 0;
		// Passes the cumulative length shares as the source and equal shares as the target. For
		// example, spans of length 3 and 1 give [0,0.75)→[0,0.5) and [0.75,1)→[0.5,1), so t=0.375
		// becomes 0.25, the middle of the first span.
		for(int i = 0; i < ResampleRanges.Length; i++)
		{
			var baseMinSource = (i + 0) * (1.0f / ResampleRanges.Length);
			var baseMaxSource = (i + 1) * (1.0f / ResampleRanges.Length);
			var minTarget = sum;
			sum += values[i];
			var maxTarget = sum;
			ResampleRanges[i] = new ResampleRange(minTarget, maxTarget, baseMinSource, baseMaxSource);
		}

	}
	
	public void UpdatePointData(
		Transform self,
		int i,
		SCR_ControlPoint farLeft,
		SCR_ControlPoint left,
		SCR_ControlPoint current,
		SCR_ControlPoint right,
		SCR_ControlPoint farRight)
	{
		// For a smooth point the data is cleared, so the plain neighbour points guide its
		// tangents. For a corner point both anchors are recomputed from the current transforms.
		switch(current.Style)
		{
		case ControlPointStyle.Smooth:
			if(PointDatas[i] != null)
			{
				PointDatas[i] = null;
			}
			break;
		case ControlPointStyle.Corner:
			if(PointDatas[i] == null)
			{
				PointDatas[i] = new SplinePointData2D();
			}


			PointDatas[i].LeftSegmentAnchor = CaculateAnchor(self,
				farLeft.transform.position,
				left.transform.position,
				current.transform.position,
				right.transform.position, current, left);

			PointDatas[i].RightSegmentAnchor = CaculateAnchor(self,
				farRight.transform.position,
				right.transform.position,
				current.transform.position,
				left.transform.position, current, right);

			break;
		}
	}

	private Vector2 CaculateAnchor(Transform self, Vector2 farPoint, Vector2 nearPoint, Vector2 center, Vector2 offsetPoint, SCR_ControlPoint controlPoint, SCR_ControlPoint offsetControlPoint)
	{
		// Starting from the mirror of nearPoint through center, this points the tangent straight
		// along the near side. A smooth neighbour blends this direction about halfway with the
		// far-to-near direction reflected across the near-to-center line.
		var delta = center - nearPoint;
		if(offsetControlPoint.Style == ControlPointStyle.Smooth)
		{
			// Caculate normal angle of direction to plane
			var offset = (nearPoint - center).perp().normalized;
			delta = Vector2.Lerp(delta, Vector2.Reflect(nearPoint - farPoint, offset.normalized), 0.505f);
		}
		
		var anchor = center + delta;
		
		if(controlPoint.Style == ControlPointStyle.Corner)
		{
			// Sharpness 0 returns offsetPoint, the guide that plain Catmull-Rom would use.
			// Sharpness 1 keeps the mirrored anchor, which aims the tangent straight at the
			// neighbour and gives a sharp corner.
			anchor = Vector2.Lerp(offsetPoint, anchor, controlPoint.Sharpness);
		}

		return self.worldToLocalMatrix.MultiplyPoint(anchor);
	}
	
	private float ResampleToAdaptive(float t)
	{
		// lastUpdateTime starts as NaN, which never equals Time.time, so the first call always
		// builds the ranges. Later point moves are picked up only once Time.time changes.
		if(lastUpdateTime != Time.time)
		{
			lastUpdateTime = Time.time;
			GenerateResampleRanges();
		}
		// A t outside every half-open range passes through unchanged; t=1 is such a value and maps
		// to 1 anyway.
		for(int i = 0; i < ResampleRanges.Length; i++)
		{
			if(ResampleRanges[i].Contains(t))
			{
				t = ResampleRanges[i].Resample(t);
				break;
			}
		}
		return t;
	}
	
	public Vector2 Interpolate(float t)
	{
		t = ResampleToAdaptive(t);
		return InterpolateNonAdaptive(t);
	}
	
	public Vector2  InterpolateNonAdaptive(float t)
	{
		// Resizing PointDatas throws away any corner anchors that were stored.
		if(PointDatas.Length != Points.Length)
		{
			GeneratePointsData();
		}

		// Catmull-Rom calculation
		var spans = Points.Length - 3;
		// The clamp keeps t=1 inside the last span with p=1. For example, 6 points give 3 spans,
		// and t=1 floors to 3, which is clamped to 2.
		var intPart = Mathf.Min(Mathf.FloorToInt(t * spans), spans - 1);
		var p = t * spans - intPart; // the remainder - what % of the way from P1 to P2 we are

		var p1nOut = Points[intPart];
		var p2 = Points[intPart + 1];
		var p3 = Points[intPart + 2];
		var p4nIn = Points[intPart + 3];

		// A corner at the span's start replaces its rear guide, and a corner at the span's end
		// replaces its forward guide.
		if(PointDatas[intPart + 1] != null)
		{
			p1nOut = PointDatas[intPart + 1].RightSegmentAnchor;
		}
		if(PointDatas[intPart + 2] != null)
		{
			p4nIn = PointDatas[intPart + 2].LeftSegmentAnchor;
		}

		// Multiply by 0.5 at the end for interpolation
		var result = 
			((-p1nOut + 3 * p2 - 3 * p3 + p4nIn) * (p * p * p) +
			(2 * p1nOut - 5 * p2 + 4 * p3 - p4nIn) * (p * p) +
			(p3 - p1nOut) * p +
			2 * p2) * 0.5f;
		return result;
	}
	
	public Vector2 Velocity(float t)
	{
		t = ResampleToAdaptive(t);
		return VelocityNonAdaptive(t);
	}
	
	// Analytic differentiation
	public Vector2  VelocityNonAdaptive(float t)
	{
		if(PointDatas.Length != Points.Length)
		{
			GeneratePointsData();
		}

		// Catmull-Rom calculation
		var spans = Points.Length - 3;
		var intPart = Mathf.Min(Mathf.FloorToInt(t * spans), spans - 1);
		var p = t * spans - intPart; // the remainder - what % of the way from P1 to P2 we are
		
		var p1nOut = Points[intPart];
		var p2 = Points[intPart + 1];
		var p3 = Points[intPart + 2];
		var p4nIn = Points[intPart + 3];

		if(PointDatas[intPart + 1] != null)
		{
			p1nOut = PointDatas[intPart + 1].RightSegmentAnchor;
		}
		if(PointDatas[intPart + 2] != null)
		{
			p4nIn = PointDatas[intPart + 2].LeftSegmentAnchor;
		}

		var result =
			(1.5f   * (-p1nOut + 3 * p2 - 3 * p3 + p4nIn)) * (p*p) +
			(2      * p1nOut - 5 * p2 + 4 * p3 - p4nIn) * (p) +
			0.5f    * p3 - 0.5f * p1nOut;
		return result;
	}

	/// <summary>
	/// Sums the straight chords from Points[1] to Points[Length-2], not the curve's arc length, and
	/// leaves out the two guide points.
	/// </summary>
	public float Length()
	{
		float result = 0;
		for(int i = 1; i < Points.Length - 2; i++)
		{
			result += ((Points[i] - Points[i+1]).magnitude);
		}
		
		return result;
	}
}

/// <summary>
/// Maps a half-open source interval linearly onto a target interval.
/// </summary>
public struct ResampleRange
{
	public float MinSource;
	public float MaxSource;
	public float MinTarget;
	public float MaxTarget;

	public ResampleRange(float minSource, float maxSource, float minTarget, float maxTarget)
	{
		this.MinSource = minSource;
		this.MaxSource = maxSource;
		this.MinTarget = minTarget;
		this.MaxTarget = maxTarget;
	}
	
	public bool Contains(float t)
	{
		if(t >= MinSource && t < MaxSource)
		{
			return true;
		}
		return false;
	}
	
	public float Resample(float t)
	{
		// For example, source [0,0.75) and target [0,0.5) map t=0.375 to 0 + 0.375*0.5/0.75 =
		// 0.25.
		return MinTarget + (t - MinSource) * (MaxTarget - MinTarget)/(MaxSource - MinSource);
	}
}
