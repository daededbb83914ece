/*
 * Holds a grid of 2D control points with one extra ring of extrapolated border points, and turns
 * it into a smooth mesh by bicubic Catmull-Rom interpolation. The constructor fixes the vertex
 * count, the UVs and the triangle indices once, from the grid size and the render quality.
 * GenerateMesh first refreshes the border ring, then overwrites Vertices in place by sampling
 * Interpolate. The indexer hides the border, so callers address interior points from 0. The area
 * and center helpers read only the interior points.
 */
using UnityEngine;
using System.Collections.Generic;

public class CatmullRomLattice2D {
	protected int RenderQuality;
	protected Vector2[,] ControlPoints;
	public Vector3[] Vertices;
	public Vector2[] UVs;
	public int[] Triangles;
	public CatmullRomLattice2D(
		int width,
		int height,
		int renderIterations)
	{
		// The border on each side gives the outermost spans a guide point for their tangents.
		ControlPoints = new Vector2[width + 2,height + 2];
		RenderQuality = renderIterations;
		Vertices = new Vector3[NumVertices];

		// prepare triangles
		var listUVs = new List<Vector2>();
		var listTriangles = new List<int>();

		// UVs are added row-major, so the UV for grid cell (x,y) sits at index x + y*RenderWidth,
		// the same index GenerateMesh uses for vertices.
		for(int y = 0; y < RenderHeight; y++)
		{
			var yf = y/(float)(RenderHeight-1);
			for(int x = 0; x < RenderWidth; x++)
			{
				var xf = x/(float)(RenderWidth-1);
				listUVs.Add(new Vector2(xf, yf));

				// The last column and the last row have no cell to their right or below them, so
				// they add a UV but no triangles.
				if(x == RenderWidth - 1 || y == RenderHeight - 1)
				{
					continue;
				}

				// For example, with RenderWidth 4 at x=1, y=0 the indices are 1, 2, 5 and 6,
				// giving triangles (1,2,5) and (2,6,5).
				var i0 = x + y*RenderWidth;
				var i1 = i0 + 1;
				var i2 = i0 + RenderWidth;
				var i3 = i2 + 1;

				listTriangles.Add(i0);
				listTriangles.Add(i1);
				listTriangles.Add(i2);
				
				listTriangles.Add(i1);
				listTriangles.Add(i3);
				listTriangles.Add(i2);
			}
		}

		UVs = listUVs.ToArray();
		Triangles = listTriangles.ToArray();
	}

	public Vector2 this[int x,int y]
	{
		get { return ControlPoints[x+1, y+1]; }
		set { ControlPoints[x+1, y+1] = value; }
	}

	/// <summary>
	/// x and y run 0..1 across the interior points. x*(Width-1) gives the span position, and +1
	/// shifts it into padded indices; Width 5 and x=0.6 give 2.4, so x0=3 with fraction 0.4. Note
	/// that subY holds the x fraction and subX holds the y fraction.
	/// </summary>
	public Vector2 Interpolate(float x, float y)
	{
		var w1 = Width-1;
		var h1 = Height-1;
		var x0 = Mathf.FloorToInt(x*w1) + 1;
		var y0 = Mathf.FloorToInt(y*h1) + 1;

		x0 = Mathf.Clamp(x0, 0, ControlWidth - 2);
		y0 = Mathf.Clamp(y0, 0, ControlHeight - 2);

		
		var subY = 
			((x * (w1)) % 1);

		var subX =
			((y * (h1)) % 1);

		// At x=1 the 4x4 window would reach past the array, so the code steps back one span and
		// uses fraction 1, which lands on the same end point. For example, Width 5 (ControlWidth
		// 7) and x=1 give x0=5, which becomes x0=4 with subY=1.
		if(x0 == ControlWidth - 2)
		{
			x0 = ControlWidth - 3;
			subY = 1;
		}

		if(y0 == ControlHeight - 2)
		{
			y0 = ControlHeight - 3;
			subX = 1;
		}

		// Reads the 4x4 neighbourhood of columns x0-1..x0+2 and rows y0-1..y0+2.
		var p00 = ControlPoints[x0 - 1, y0 - 1];
		var p10 = ControlPoints[x0 + 0, y0 - 1];
		var p20 = ControlPoints[x0 + 1, y0 - 1];
		var p30 = ControlPoints[x0 + 2, y0 - 1];
		
		var p01 = ControlPoints[x0 - 1, y0 + 0];
		var p11 = ControlPoints[x0 + 0, y0 + 0];
		var p21 = ControlPoints[x0 + 1, y0 + 0];
		var p31 = ControlPoints[x0 + 2, y0 + 0];
		
		var p02 = ControlPoints[x0 - 1, y0 + 1];
		var p12 = ControlPoints[x0 + 0, y0 + 1];
		var p22 = ControlPoints[x0 + 1, y0 + 1];
		var p32 = ControlPoints[x0 + 2, y0 + 1];
		
		var p03 = ControlPoints[x0 - 1, y0 + 2];
		var p13 = ControlPoints[x0 + 0, y0 + 2];
		var p23 = ControlPoints[x0 + 1, y0 + 2];
		var p33 = ControlPoints[x0 + 2, y0 + 2];
		
		// Interpolates each row across x first, then blends the four row results along y.
		var cr1 = InterpolateSegment(subY, p00, p10, p20, p30);
		var cr2 = InterpolateSegment(subY, p01, p11, p21, p31);
		var cr3 = InterpolateSegment(subY, p02, p12, p22, p32);
		var cr4 = InterpolateSegment(subY, p03, p13, p23, p33);

		var result = InterpolateSegment(subX, cr1, cr2, cr3, cr4);
		return result;
	}
	
	/// <summary>
	/// Uniform Catmull-Rom between b and c, with a and d as tangent guides: t=0 returns b, and t=1
	/// sums to 0.5*(2c) = c.
	/// </summary>
	protected Vector2 InterpolateSegment(float t, Vector2 a, Vector2 b, Vector2 c, Vector2 d)
	{
		var result = 0.5f * (
			((-a + 3*b - 3*c + d) * t*t*t) +
			((2*a - 5*b + 4*c - d) * t*t) +
			((-a + c) * t) +
			2 * b);
		return result;
	}

	/// <summary>
	/// Each border point is the mirror of the second point through the first (2*p1 - p2), so the
	/// curve keeps the direction of the first span past each end.
	/// </summary>
	protected void UpdateEdgePoints()
	{
		for(int x = 1; x < ControlWidth - 1; x++)
		{
			ControlPoints[x, 0] = ControlPoints[x, 1] - (ControlPoints[x, 2] - ControlPoints[x, 1]);
			ControlPoints[x, ControlHeight-1] = ControlPoints[x, ControlHeight-2] - (ControlPoints[x, ControlHeight-3] - ControlPoints[x, ControlHeight-2]);
		}
		// This loop covers the full height, so the corner points are extrapolated from the border
		// rows the first loop just wrote; swapping the loops would leave the corners stale.
		for(int y = 0; y < ControlHeight; y++)
		{
			ControlPoints[0, y] = ControlPoints[1, y] - (ControlPoints[2, y] - ControlPoints[1, y]);
			ControlPoints[ControlWidth-1, y] = ControlPoints[ControlWidth-2, y] - (ControlPoints[ControlWidth-3, y] - ControlPoints[ControlWidth-2, y]);
		}
	}

	/// <summary>
	/// The offset and scale map the render grid onto a sub-rectangle of the 0..1 lattice parameter.
	/// The control points are read as world positions and stored in the local space of self.
	/// </summary>
	public void GenerateMesh(
		Transform self,
		float xOffset = 0,
		float yOffset = 0,
		float xScale = 1,
		float yScale = 1)
	{
		UpdateEdgePoints();

		for(int x = 0; x < RenderWidth; x++)
		{
			var xf = x/(float) (RenderWidth - 1) * xScale + xOffset;
			for(int y = 0; y < RenderHeight; y++)
			{
				var yf = y/(float) (RenderHeight - 1) * yScale + yOffset;
				Vertices[x + y*RenderWidth] = self.worldToLocalMatrix.MultiplyPoint(Interpolate(xf, yf));
			}
		}
	}

	/// <summary>
	/// Averages only the interior points. With an empty grid the sum is zero and the result is 0/0,
	/// which is NaN.
	/// </summary>
	public Vector2 CaculateAverageCenter()
	{
		var sum = Vector2.zero;
		for(int x = 0; x < Width; x++)
		{
			for(int y = 0; y < Height; y++)
			{
				sum += this[x, y];
			}
		}
		return sum/(Width*Height);
	}

	/// <summary>
	/// Splits each interior cell into two triangles along the same diagonal as the mesh. Each
	/// triangle's area is taken as an absolute value, so folded cells add to the total instead of
	/// cancelling.
	/// </summary>
	public float CaculateArea()
	{
		float sum = 0;
		for(int x = 0; x < Width-1; x++)
		{
			for(int y = 0; y < Height-1; y++)
			{
				var v1 = this[x+0, y+0];
				var v2 = this[x+1, y+0];
				var v3 = this[x+0, y+1];
				var v4 = this[x+1, y+1];

				sum += AreaOfTriangle(v1, v2, v3);
				sum += AreaOfTriangle(v2, v4, v3);
			}
		}
		return sum;
	}

	float AreaOfTriangle(Vector2 a, Vector2 b, Vector2 c)
	{
		// Uses the shoelace formula. For example, (0,0), (1,0), (0,1) gives |0 + 1*(1-0) + 0|/2 =
		// 0.5.
		return Mathf.Abs(a.x * (b.y - c.y) + b.x * (c.y - a.y) + c.x * (a.y - b.y)) / 2;
	}

	protected int NumVertices
	{
		// This equals RenderWidth * RenderHeight.
		get { return Width * RenderQuality * Height * RenderQuality; }
	}
	public int RenderWidth
	{
		get { return Width * RenderQuality; }
	}
	public int RenderHeight
	{
		get { return Height * RenderQuality; }
	}

	protected int ControlWidth
	{
		get { return ControlPoints.GetLength(0); }
	}
	protected int ControlHeight
	{
		get { return ControlPoints.GetLength(1); }
	}
	public int Width
	{
		get { return ControlWidth - 2; }
	}
	public int Height
	{
		get { return ControlHeight - 2; }
	}
	/// <summary>
	/// Counts the spans between adjacent interior points, which is one fewer than Width.
	/// </summary>
	public int WidthSegments
	{
		get { return ControlWidth - 3; }
	}
	public int HeightSegments
	{
		get { return ControlHeight - 3; }
	}
}
