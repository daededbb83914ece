/*
 * Animates water filling or draining one horizontal pipe by sweeping the material's _FlowX value
 * across the renderer's world-space x bounds, driven by the water level a vertical pipe reports.
 * currentState moves Empty, Filling, Filled, Emptying, then back to Empty. Each trigger starts a
 * coroutine only from a settled state, so repeated calls during a sweep are ignored. The particles
 * play while the pipe is filled and stop when it is empty.
 */
using UnityEngine;
using System.Collections;

#region HorizontalFlowController

public class WaterHorizontalFlowController : MonoBehaviour
{
	/// <summary>
	/// Both thresholds sit 0.1 below the pipe's own y, so a vertical level below that point starts
	/// a fill or an empty.
	/// </summary>
	private const float OffsetWithPositionToTriggerFill = 0.1f;
	private const float OffsetWithPositionToTriggerEmpty = 0.1f;
	private const float FillSpeed = 1.0f;

	/// <summary>
	/// Values far outside any pipe's bounds, used to show a fully empty or fully filled pipe
	/// without a sweep.
	/// </summary>
	private const float StartMaterialFlowX = -1000f;
	private const float FilledMaterialFlowX = 100f;

	internal BuildingEnums.FillState currentState;
	public ParticleSystem WaterDropsParticles;

	public BuildingEnums.FillState State
	{
		get { return currentState; }
		set { currentState = value; }
	}

	private float leftEdgeWorldX;
	private float rightEdgeWorldX;
	private float LevelToTriggerFill{ get{ return (gameObject.transform.position.y - OffsetWithPositionToTriggerFill); } }
	private float LevelToTriggerEmpty { get { return (gameObject.transform.position.y - OffsetWithPositionToTriggerEmpty); } }

	private MeshRenderer pipeMesh;

	/// <summary>
	/// The sweep range is read from the renderer bounds once, here; the right edge gets an extra
	/// 0.1 so the sweep runs past the end of the mesh.
	/// </summary>
	public void Awake()
	{
		pipeMesh = GetComponent<MeshRenderer>();
		leftEdgeWorldX = pipeMesh.bounds.min.x;
		rightEdgeWorldX = pipeMesh.bounds.max.x;

		rightEdgeWorldX += OffsetWithPositionToTriggerFill;
		ResetToEmpty();
	}

	/// <summary>
	/// isFilling picks which threshold is tested; a level at or above that threshold does nothing.
	/// </summary>
	public void UpdateFlowFromVerticalPipe(float currentVerticalFlowY, bool isFilling)
	{
		if (isFilling)
		{
			if (currentVerticalFlowY < LevelToTriggerFill)
			{
				TriggerFill();
			}
		}
		else
		{
			if (currentVerticalFlowY < LevelToTriggerEmpty)
			{
				TriggerEmpty();
			}
		}
	}

	#region PUBLIC FUNCTIONS FOR FLOW TO CALL

	public void ResetToEmpty()
	{
		pipeMesh.material.SetFloat("_FillRightToLeft", 0f);
		pipeMesh.material.SetFloat("_FlowX", StartMaterialFlowX);

		if (WaterDropsParticles != null)
		{
			WaterDropsParticles.Stop();
		}

		currentState = BuildingEnums.FillState.Empty;
	}

	public void SetToFilledDirectly()
	{
		pipeMesh.material.SetFloat("_FillRightToLeft", 0f);
		pipeMesh.material.SetFloat("_FlowX", FilledMaterialFlowX);
		if (WaterDropsParticles != null)
		{
			WaterDropsParticles.Play();
		}
		currentState = BuildingEnums.FillState.Filled;
	}

	#endregion // PUBLIC FUNCTIONS

	#region FILL AND EMPTY INTERNALS
	/// <summary>
	/// Triggers the fill. Only triggers if the pipe is empty
	/// </summary>
	private void TriggerFill()
	{
		if (currentState == BuildingEnums.FillState.Empty)
		{
			StartCoroutine(InternalFill());
		}
	}

	/// <summary>
	/// Triggers the empty. Only triggers if the pipe is filled
	/// </summary>
	private void TriggerEmpty()
	{
		if (currentState == BuildingEnums.FillState.Filled)
		{
			StartCoroutine(InternalEmpty());
		}
	}

	private IEnumerator InternalFill()
	{
		currentState = BuildingEnums.FillState.Filling;
		pipeMesh.material.SetFloat("_FillRightToLeft", 0f);

		float waterStreamX = leftEdgeWorldX;

		// At FillSpeed 1 unit per second, a pipe 2 units wide plus the 0.1 extension takes about
		// 2.1 seconds to fill.
		while (waterStreamX <= rightEdgeWorldX)
		{
			pipeMesh.material.SetFloat("_FlowX", waterStreamX);
			waterStreamX += FillSpeed * Time.deltaTime;

			yield return new WaitForEndOfFrame();
		}

		currentState = BuildingEnums.FillState.Filled;
		if (WaterDropsParticles != null)
		{
			WaterDropsParticles.Play();
		}
	}

	private IEnumerator InternalEmpty()
	{
		currentState = BuildingEnums.FillState.Emptying;

		// Emptying sweeps the same left-to-right range as filling, but with _FillRightToLeft set
		// to 1.
		pipeMesh.material.SetFloat("_FillRightToLeft", 1f);

		float waterStreamX = leftEdgeWorldX;

		while (waterStreamX <= rightEdgeWorldX)
		{
			pipeMesh.material.SetFloat("_FlowX", waterStreamX);
			waterStreamX += FillSpeed * Time.deltaTime;

			yield return new WaitForEndOfFrame();
		}

		currentState = BuildingEnums.FillState.Empty; 
		if (WaterDropsParticles != null)
		{
			WaterDropsParticles.Stop();
		}
	}
	#endregion
}

#endregion // Horizontal Flow Controller
