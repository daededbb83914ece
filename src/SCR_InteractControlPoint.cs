/*
 * On Awake, replaces its own SCR_ControlPoint with the one on a freshly instantiated prefab child.
 * It copies Style and Sharpness, and configures a GeneratedMorphControlPoint if the prefab has
 * one. It then swaps the new point into the owning IControlPoints array at the matching slot and
 * destroys the old point component. With WillCareNeighbors set, it also gives the new point left
 * and right neighbours from that array, wrapping around at both ends.
 */
using System;
using UnityEngine;
using System.Linq;

[RequireComponent(typeof(SCR_ControlPoint))]
public class SCR_InteractControlPoint : MonoBehaviour
{
	[Header("A component inheriting from IControlPoints")]
	// Store the component inheriting from IControlPoints
	public Component ControlPoints;
	
	public IControlPoints IControlPoints
	{
		// Null when the assigned component does not implement IControlPoints.
		get { return ControlPoints as IControlPoints; }
	}

	public int TotalNumIndices = 10;

	public GameObject ControlPointPrefab;
	public bool IsLeftSide = true;
	public bool WillCareNeighbors = false;
	public int IndexInLineControlPoints = 0;
	public CONTENT_PropogateExtrude ExtrudeScript;
	public CONTENT_MirrorTransforms MirrorTransforms;

	internal SCR_ControlPoint LeftNeighbor;
	internal SCR_ControlPoint RightNeighbor;

	public virtual void Awake()
	{
		var go = Instantiate(ControlPointPrefab);
		go.transform.SetParentZeroOut(transform);

		var newControlPoint = go.GetComponent<GeneratedMorphControlPoint>();
		if(newControlPoint != null)
		{
			newControlPoint.Index = IndexInLineControlPoints;
			newControlPoint.TotalMaxIndex = TotalNumIndices;
			newControlPoint.Propogate = ExtrudeScript;
			newControlPoint.IsLeftSide = IsLeftSide;
			newControlPoint.MirrorTransforms = MirrorTransforms;
		}

		var sourcePoint = GetComponent<SCR_ControlPoint>();
		var destPoint = go.GetComponent<SCR_ControlPoint>();
		destPoint.Style = sourcePoint.Style;
		destPoint.Sharpness = sourcePoint.Sharpness;

		// Unity's Destroy takes effect after the current update, so the rest of Awake still runs.
		Destroy(this);
		
		// Replace inside ControlPoints array
		for(int i = 0; i < IControlPoints.ControlPoints.Length; i++)
		{
			var controlPoint = IControlPoints.ControlPoints[i];
			if(controlPoint == sourcePoint)
			{
				// Writes through the interface's array. SCR_Path and SCR_CurveLine return their
				// own field there, so their owners see the swap.
				IControlPoints.ControlPoints[i] = destPoint;
				Destroy(sourcePoint);

				if(WillCareNeighbors)
				{
					int num = IControlPoints.ControlPoints.Length;
					// For example, with 5 points, i=0 takes neighbours 4 and 1, and i=4 takes
					// neighbours 3 and 0.
					if(i == 0)
					{
						LeftNeighbor = IControlPoints.ControlPoints[num - 1];
						RightNeighbor = IControlPoints.ControlPoints[1];
					}

					else if(i == num - 1)
					{
						LeftNeighbor = IControlPoints.ControlPoints[num - 2];
						RightNeighbor = IControlPoints.ControlPoints[0];
					}
					else
					{
						LeftNeighbor = IControlPoints.ControlPoints[i - 1];
						RightNeighbor = IControlPoints.ControlPoints[i + 1];
					}
					destPoint.LeftNeighbour = LeftNeighbor;
					destPoint.RightNeighbour = RightNeighbor;
				}
			}
		}
	}
}
