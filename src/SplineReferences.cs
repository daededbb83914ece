/// <summary>
/// Shared spline settings: control point modes, walker modes, rotation axes, point styles.
/// </summary>
public enum BezierControlPointMode {
	Free,
	Aligned,
	Mirrored
}

public enum SplineWalkerMode {
	Once,
	Loop,
	PingPong
}

public enum AutoRotationStyle
{
	XAxis,
	YAxis,
	ZAxis
}

public enum ControlPointStyle
{
	Smooth, 
	Corner
}
