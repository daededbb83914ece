/*
 * Builds a ribbon mesh along a Catmull-Rom spline that follows the ControlPoints' transforms.
 * OnWillCreateVisual creates the spline, or refuses when there are fewer than four points.
 * UpdateSpline, which also runs from OnWillUpdatePoints, copies positions into local space and
 * refreshes the corner anchors. SetPoints, SetTriangles and SetUVs must agree on the layout: two
 * vertices per sample, one on each side of the curve, offset along its normal by half the
 * thickness times ThicknessCurve. OnWillRenderObject pushes Begin, End and the tip values into the
 * shared material only when they change.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class SCR_CurveLine : Visual,
	IInterpolatable<Vector2>,
	IControlPoints {
	public CatmullRomSpline2D Spline;
	[Range(0, 1)]
	public float Begin = 0;
	[Range(0, 1)]
	public float End  = 1;
	[Range(1, 32)]
	public int Quality = 6;
	public float Thickness  = 100;
	/// <summary>
	/// Evaluated at spline t from 0 to 1; the default keeps the width constant.
	/// </summary>
	public AnimationCurve ThicknessCurve = new AnimationCurve(
		new Keyframe(0, 1),
		new Keyframe(1, 1));
	[Space(5)]
	[Range(0, 1)]
	public float UpperTip  = 1;
	[Space(5)]
	public SCR_ControlPoint[] ControlPoints = new SCR_ControlPoint[0];
	public int VerticalTiling = 4;

	/// <summary>
	/// Starting at float.MinValue makes the first render push every value.
	/// </summary>
	protected float lastUpperSource = float.MinValue;
	protected float lastUpperTarget = float.MinValue;
	protected float lastBegin = float.MinValue;
	protected float lastEnd = float.MinValue;
	protected float lastScrollSpeed = float.MinValue;

	SCR_ControlPoint[] IControlPoints.ControlPoints
	{
		get { return ControlPoints; }
	}

	/// <summary>
	/// For example, 5 points at Quality 6 give 30 samples and 60 vertices.
	/// </summary>
	private int RenderIterations
	{
		get
		{
			return ControlPoints.Length * Quality;
		}
	}
	public override void Awake()
	{
		base.Awake();
	}

    public override void OnCreateMaterial(Material material)
    {
        base.OnCreateMaterial(material);
    }

    public override bool OnWillCreateVisual()
	{
		var res =  base.OnWillCreateVisual();
		// The spline needs at least one span (Points.Length-3), so this returns false here and the
		// base result is discarded.
		if(ControlPoints.Length < 4)
		{
			return false;
		}
		
		// Creates the spline with zeroed positions; UpdateSpline fills them on the next line.
		Spline = new CatmullRomSpline2D(new Vector2[ControlPoints.Length]);
		UpdateSpline();

        return res;
	}

	protected float UpperSource
	{
		get
		{
			return UpperTip;
		}
	}

	/// <summary>
	/// Converts the texture's share above UpperTip into a fraction of the spline length. For
	/// example, a texture 256 high and 512 wide with UpperTip 0.75 gives 256*0.25/512 = 0.125;
	/// Thickness 100 makes realHeight 0.0625, and a length of 2 returns 1 - 0.03125 = 0.96875.
	/// </summary>
	protected float UpperTarget
	{
		get
		{
			var realUpperSource = 1 - UpperSource;
			var realWidthRatio = (float) Sprite.texture.height * realUpperSource / (float) Sprite.texture.width;
			var realHeight = EffectiveThickness * realWidthRatio;
			var localHeightRatio = realHeight / Spline.Length();
			return 1 - localHeightRatio;
		}
	}

	public override void OnWillRenderObject()
	{
		base.OnWillRenderObject();

		var upperTarget = UpperTarget;
		// The material is shared, so these values affect every renderer that uses it.
		if(MeshRenderer && MeshRenderer.sharedMaterial)
		{
			if(lastUpperSource != UpperSource)
			{
				lastUpperSource = UpperSource;
				MeshRenderer.sharedMaterial.SetFloat("_UpperSource", UpperSource);
			}
			if(lastUpperSource != UpperSource)
			{
				lastUpperSource = UpperSource;
				MeshRenderer.sharedMaterial.SetFloat("_UpperSource", UpperSource);
			}
			if(lastUpperTarget != upperTarget)
			{
				lastUpperTarget = upperTarget;
				MeshRenderer.sharedMaterial.SetFloat("_UpperTarget", upperTarget);
			}
			if(lastBegin != Begin)
			{
				lastBegin = Begin;
				MeshRenderer.sharedMaterial.SetFloat("_Begin", Begin);
			}
			if(lastEnd != End)
			{
				lastEnd = End;
				MeshRenderer.sharedMaterial.SetFloat("_End", End);
			}
		}
	}

	public void UpdateSpline()
	{
		for(int i = 0; i < ControlPoints.Length; i++)
		{
			var target = ControlPoints[i % ControlPoints.Length];
			Spline.Points[i] = transform.worldToLocalMatrix.MultiplyPoint(target.transform.position);
		}

		for(int i = 0; i < ControlPoints.Length; i++)
		{
			// SamplePoint clamps indices, so each end point stands in for its own missing
			// neighbours; for example, i-2 = -2 becomes 0.
			Spline.UpdatePointData(transform, i,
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

	public override void OnWillUpdatePoints()
	{
		base.OnWillUpdatePoints();

		UpdateSpline();
	}

	public float EffectiveThickness
	{
		// The default Thickness of 100 gives a width of 0.5, so each vertex sits 0.25 from the
		// curve before ThicknessCurve is applied.
		get { return this.Thickness/200.0f; }
	}

	public override IEnumerable<Vector3> SetPoints()
	{
		var interations = RenderIterations;
		for(int i = 0; i < interations; i++)
		{
			// t runs from 0 to 1 inclusive, so the first and last samples hit the curve's ends.
			var t = i/(float) (interations - 1);

			var current = Spline.Interpolate(t);
			// The side offset is built from the direction of the velocity alone, through perp, so
			// the uneven per-span velocity scale does not change the width.
			var perp = Spline.Velocity(t).normalized.perp() * EffectiveThickness * 0.5f;
			perp *= ThicknessCurve.Evaluate(t);

			// Vertex 2i is on the minus side and vertex 2i+1 on the plus side, which matches u=0
			// and u=1 in SetUVs.
			yield return current - perp;
			yield return current + perp;
		}
	}

	public override IEnumerable<int> SetTriangles()
	{
		for(int i = 0; i < RenderIterations - 1; i++)
		{
			// Each quad joins sample i to sample i+1; for i=0 the triangles are (0,2,1) and
			// (1,2,3).
			yield return (i) * 2 + 0;
			yield return (i) * 2 + 2;
			yield return (i) * 2 + 1;

			yield return (i) * 2 + 1;
			yield return (i) * 2 + 2;
			yield return (i) * 2 + 3;
		}
	}

	public override IEnumerable<Vector2> SetUVs()
	{
		var interations = RenderIterations;
		for(int i = 0; i < interations; i++)
		{
			var t = i/(float) (interations - 1);
			// v follows t along the whole length, so the texture stretches once over the ribbon.
			yield return new Vector2(0, t);
			yield return new Vector2(1, t);
		}
	}
	
	public Vector2 Interpolate(float t)
	{
		// The spline is in local space, so the point is mapped back to world space; t still goes
		// through the adaptive remap.
		return transform.localToWorldMatrix.MultiplyPoint(Spline.Interpolate(t));
	}
	
	public float Length()
	{
		// Returns the chord length in local units, or 0 before the spline exists.
		return Spline != null ? Spline.Length() : 0;
	}
}
