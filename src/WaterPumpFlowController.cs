/*
 * Animates water through a pump assembly of seven pipe renderers by sweeping shader values across
 * each renderer's bounds in turn: _FlowX for horizontal pieces and _SectionFlowWorldY for vertical
 * ones. Awake and Clear measure the bounds and set every piece to its empty value. FlowUpToTank
 * fills the inlet pipe, the short inlet and the tank. FlowFromTankToExit fills the outlet chain
 * and then snaps every piece to full. Each invokes its callback once its last sweep ends.
 */
using UnityEngine;
using System.Collections;

public class WaterPumpFlowController : MonoBehaviour
{
	/// <summary>
	/// Sentinel values far beyond any pipe, used to push a flow front fully off the mesh so the
	/// piece shows as empty.
	/// </summary>
	const float clearLeftX = -1000f;
	const float clearTopY = 1000f;
	const float clearBottomY = -1000f;

	const float clearRightX = 1000f;

	[Header("Horizontal pipe leading into tank")]
	public MeshRenderer horzIn;

	[Header("Tiny vertical pipe leading into tank")]
	public MeshRenderer vertIn;

	[Header("Fill part of the tank")]
	public MeshRenderer tank;

	[Header("Tiny vertical pipe out of tank")]
	public MeshRenderer shortVertOutTank;

	[Header("Horz pipe leading out from tank")]
	public MeshRenderer horzOutTank;

	[Header("Vert pipe that connects to the above pipe")]
	public MeshRenderer vertOut;

	[Header("Horz pipe over on top leading out")]
	public MeshRenderer horzOutTop;

	/// <summary>
	/// One speed, in world units per second, is shared by every sweep; for example, a 1.5-unit
	/// segment takes 0.5 seconds.
	/// </summary>
	const float fillSpeed = 3f;

	float startXPos;
	float endHorzInXPos;

	float startVertInYPos;
	float endVertInYPos;

	float startTankYPos;
	float endTankYPos;

	float startShortVertOutTankYPos;
	float endShortVertOutTankYPos;

	float startHorzOutTankXPos;
	float endHorzOutTankXPos;

	float startVertOutYPos;
	float endVertOutYPos;

	float startHorzOutXPos;
	float endHorzOutXPos;

	public void Awake()
	{
		CalculateMetrics();
		ClearPipes();
	}

	/// <summary>
	/// Each start and end pair follows the direction the water travels. The inlet pieces flow left
	/// to right and top to bottom, vertOut runs bottom to top, and horzOutTop runs right to left.
	/// Most end values overshoot by 0.05 or 0.1 so the front fully clears the mesh.
	/// </summary>
	private void CalculateMetrics()
	{
		startXPos = horzIn.bounds.min.x;
		endHorzInXPos = horzIn.bounds.max.x + 0.1f;

		startVertInYPos = vertIn.bounds.max.y;
		endVertInYPos = vertIn.bounds.min.y - 0.05f;

		startTankYPos = tank.bounds.max.y;
		endTankYPos = tank.bounds.min.y - 0.1f;

		startShortVertOutTankYPos = shortVertOutTank.bounds.max.y;
		endShortVertOutTankYPos = shortVertOutTank.bounds.min.y - 0.1f;

		startHorzOutTankXPos = horzOutTank.bounds.min.x;
		endHorzOutTankXPos = horzOutTank.bounds.max.x + 0.1f;

		startVertOutYPos = vertOut.bounds.min.y;
		endVertOutYPos = vertOut.bounds.max.y;

		startHorzOutXPos = horzOutTop.bounds.max.x;
		endHorzOutXPos = horzOutTop.bounds.min.x;
	}

	/// <summary>
	/// vertOut and horzOutTop use the flipped fill flag, so their empty value is the opposite
	/// sentinel (bottom or right) from the one the other pieces use.
	/// </summary>
	private void ClearPipes()
	{
		//1
		horzIn.material.SetFloat("_FillRightToLeft", 0);
		horzIn.material.SetFloat("_FlowX", clearLeftX);

		//2
		vertIn.material.SetFloat("_FillBottomUp", 0);
		tank.material.SetFloat("_FillBottomUp", 0);

		vertIn.material.SetFloat("_SectionFlowWorldY", clearTopY);
		tank.material.SetFloat("_SectionFlowWorldY", clearTopY);

		shortVertOutTank.material.SetFloat("_FillBottomUp", 0);
		shortVertOutTank.material.SetFloat("_SectionFlowWorldY", clearTopY);

		//3
		horzOutTank.material.SetFloat("_FillRightToLeft", 0);		
		horzOutTank.material.SetFloat("_FlowX", clearLeftX);

		//4
		vertOut.material.SetFloat("_FillBottomUp", 1);
		vertOut.material.SetFloat("_SectionFlowWorldY", clearBottomY);

		//6
		horzOutTop.material.SetFloat("_FillRightToLeft", 1);
		horzOutTop.material.SetFloat("_FlowX", clearRightX);
	}

	public void FlowUpToTank(UtilitySectionController.FlowFinishedCallback callback)
	{
		StartCoroutine(flowToAndThroughTank(callback));
	}

	/// <summary>
	/// Three sweeps run back to back, advancing once per frame, and the callback fires only after
	/// the tank front passes below the bottom of the tank.
	/// </summary>
	IEnumerator flowToAndThroughTank(UtilitySectionController.FlowFinishedCallback callback)
	{
		float waterStreamX = startXPos;
		while (waterStreamX <= endHorzInXPos)
		{
			horzIn.material.SetFloat("_FlowX", waterStreamX);
			waterStreamX += fillSpeed * Time.deltaTime;

			yield return new WaitForEndOfFrame();
		}

		//do vert
		float waterStreamY = startVertInYPos;
		while (waterStreamY >= endVertInYPos)
		{
			vertIn.material.SetFloat("_SectionFlowWorldY", waterStreamY);
			waterStreamY -= fillSpeed * Time.deltaTime;

			yield return new WaitForEndOfFrame();
		}

		//do tank
		float tankWaterY = startTankYPos;
		while (tankWaterY >= endTankYPos)
		{
			tank.material.SetFloat("_SectionFlowWorldY", tankWaterY);
			tankWaterY -= fillSpeed * Time.deltaTime;

			yield return new WaitForEndOfFrame();
		}

		callback();
	}

	public void FlowFromTankToExit(UtilitySectionController.FlowFinishedCallback callback)
	{
		StartCoroutine(flowFromTankToExit(callback));
	}

	IEnumerator flowFromTankToExit(UtilitySectionController.FlowFinishedCallback callback)
	{
		float waterY = startShortVertOutTankYPos;
		while (waterY >= endShortVertOutTankYPos)
		{
			shortVertOutTank.material.SetFloat("_SectionFlowWorldY", waterY);
			waterY -= fillSpeed * Time.deltaTime;

			yield return new WaitForEndOfFrame();
		}

		float waterStreamX = startHorzOutTankXPos;
		while (waterStreamX <= endHorzOutTankXPos)
		{
			horzOutTank.material.SetFloat("_FlowX", waterStreamX);
			waterStreamX += fillSpeed * Time.deltaTime;

			yield return new WaitForEndOfFrame();
		}
		
		//go up
		float waterStreamY = startVertOutYPos;
		// The 0.1 overshoot is added here rather than in CalculateMetrics, so
		// FillEverythingDirectly still uses the unadjusted top.
		float adjustOutY = endVertOutYPos + 0.1f;
		while (waterStreamY <= adjustOutY)
		{
			vertOut.material.SetFloat("_SectionFlowWorldY", waterStreamY);
			waterStreamY += fillSpeed * Time.deltaTime;

			yield return new WaitForEndOfFrame();
		}

		float waterX = startHorzOutXPos;
		
		// This loop decrements before writing, unlike the others, so the first value sent is
		// already one step left of the right edge.
		while (waterX >= endHorzOutXPos)
		{
			waterX -= fillSpeed * Time.deltaTime;

			horzOutTop.material.SetFloat("_FlowX", waterX);
			yield return new WaitForEndOfFrame();
		}

		// Snapping every piece to its end value leaves all seven fully filled, however far each
		// last frame overshot.
		FillEverythingDirectly();
		callback();
	}

	/// <summary>
	/// Recomputes the bounds before clearing, so a pump that has moved since Awake gets fresh sweep
	/// ranges.
	/// </summary>
	public void Clear()
	{
		CalculateMetrics();
		ClearPipes();
	}

	public void FillEverythingDirectly()
	{
		horzIn.material.SetFloat("_FlowX", endHorzInXPos);
		vertIn.material.SetFloat("_SectionFlowWorldY", endVertInYPos);
		tank.material.SetFloat("_SectionFlowWorldY", endTankYPos);
		shortVertOutTank.material.SetFloat("_SectionFlowWorldY", endShortVertOutTankYPos);

		horzOutTank.material.SetFloat("_FlowX", endHorzOutTankXPos);
		vertOut.material.SetFloat("_SectionFlowWorldY", endVertOutYPos);
		horzOutTop.material.SetFloat("_FlowX", endHorzOutXPos);
	}
}
