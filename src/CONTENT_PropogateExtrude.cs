using UnityEngine;

/// <summary>
/// Attached to the marker. Once paint has been extruded,
/// attach this script to the resulting line. Wait until
/// everything in the line is instantiated, and
/// call it in a coroutine, to load up the array of control points.
/// 
/// This script should respond when one of its control points has moved,
/// and propogate that movement using setting velocities of its neighbours.
///
/// Great care should be taken so that movements of a control point dont
/// affect its next-neighbour too much, else it will negatively affect
/// the look of the terrain. A dampened final value should be applied per-neighbour
/// 
/// </summary>
public class CONTENT_PropogateExtrude : MonoBehaviour {

	[HideInInspector]
	public SCR_ControlPoint[] controlPoints = new SCR_ControlPoint[0];
	private GeneratedMorphControlPoint[] morphPoints = new GeneratedMorphControlPoint[0];

	public SCR_CurveLine TargetLine;

	private int lowerMidIndex;
	private int midIndex;
	private int upperMidIndex;

	public float FallOffFactorPerIndex = 0.2f;

	public void Awake()
	{
		controlPoints = TargetLine.ControlPoints;
	}

	public void Start()
	{
		System.Array.Resize<GeneratedMorphControlPoint>(ref morphPoints, controlPoints.Length);

		for (int i = 0; i < morphPoints.Length; i++)
		{
			morphPoints[i] = controlPoints[i].GetComponent<GeneratedMorphControlPoint>();
		}

		midIndex = morphPoints.Length / 2;
		lowerMidIndex = morphPoints.Length / 5;
		upperMidIndex = (int)(morphPoints.Length * 0.6f);
		Debug.Log("low " + lowerMidIndex + " mid " + midIndex + " upper " + upperMidIndex);
	}

	public void PropogateVelocity(int originIndex, Vector3 originVelocity)
	{
		for (int i = 0; i < morphPoints.Length; i++)
		{
			if (i == originIndex)
				continue;

			if (morphPoints[i] == null)
				continue;

			int distanceFromIndex = Mathf.Abs(i - originIndex);
			float falloffFactor = 1;

			if (originIndex < lowerMidIndex)
			{
				falloffFactor = 1;
			}
			else if (originIndex < midIndex && originIndex > lowerMidIndex)
			{
				//return a low value, to create a pull effect
				if (i > originIndex)
				{
					falloffFactor = 1 - (distanceFromIndex * FallOffFactorPerIndex);
					falloffFactor = Mathf.Clamp(falloffFactor, 0, 1);
				}
				else
				{
					falloffFactor = 1;
				}
			}
			else if (originIndex >= midIndex && originIndex < upperMidIndex)
			{
				falloffFactor = 1 - (distanceFromIndex * FallOffFactorPerIndex * 2);
				falloffFactor = Mathf.Clamp(falloffFactor, 0, 1);
			}
			else if (originIndex > upperMidIndex)
			{
				falloffFactor = 1;
			}



			
			morphPoints[i].ExternalReceiveVelocity(falloffFactor * originVelocity);
		}
	}

}
