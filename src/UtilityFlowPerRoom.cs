/*
 * Animates one room's utility pipes by writing flow positions into material property blocks. A
 * caller reports the water front's world x, which moves the horizontal pipe's fill; once the front
 * passes the vertical outlet pipe, a coroutine sweeps that pipe from top to bottom. The vertical
 * sweep restarts only when the flow direction changes or the front has gone back left of the pipe.
 * clearToEmpty and setFilledDirectly jump both pipes to end states by writing values far outside
 * any pipe.
 */
using UnityEngine;
using System.Collections;

public class UtilityFlowPerRoom : MonoBehaviour 
{
	public BuildingEnums.UtilityType utilityType;

	public MeshRenderer horzPipe;
	[Header("Rooms with water outlets are kitchen bathroom etc")]
	public bool hasOutlet = false;
	[HideUnless("hasOutlet", false)]
	public MeshRenderer vertPipe;
	[HideUnless("hasOutlet", false)]
	public ParticleSystem particles;
	private float endX, startX;
	private float startVertPipeY, endVertPipeY;

	[Header("Fill mesh + Empty Pipe mesh")]
	public GameObject pipeContainer;
	public bool isPipeBroken { get; set; }

	
	private MaterialPropertyBlock horzMaterialPropertyBlock;
	private MaterialPropertyBlock vertMaterialPropertyBlock;
	private const float clearLeftX = -1000f;
	private const float clearTopY = 1000f;

	private const float fillSpeedWater = 6f;
	/// <summary>
	/// World units per second for the vertical sweep; the water type uses the slower speed.
	/// </summary>
	private const float fillSpeedElectric = 20f;

	private float fillSpeed;

	/// <summary>
	/// Direction of the vertical sweep last started, or null when none has started or the front is
	/// left of the vertical pipe.
	/// </summary>
	private bool? vertFlowFilling;
	private Coroutine vertFlowRoutine;

	public void Awake()
	{
		horzMaterialPropertyBlock = new MaterialPropertyBlock();
		vertMaterialPropertyBlock = new MaterialPropertyBlock();
	}
	
	public void Start()
	{
		if(horzPipe != null)
		{
			// Limits are taken from world bounds once here, so later calls compare against these
			// stored values.
			startX = horzPipe.bounds.min.x;
			endX = horzPipe.bounds.max.x + 0.2f; // plus so it doesnt stops at the end, but goes a little further until particles stop
		}

		if (hasOutlet && vertPipe != null)
		{
			startVertPipeY = vertPipe.bounds.max.y;
			endVertPipeY = vertPipe.bounds.min.y - .1f; // plus so it doesnt stops at the end, but goes a little further until particles stop
		}

		fillSpeed = (utilityType == BuildingEnums.UtilityType.Water) ? fillSpeedWater : fillSpeedElectric;
		clearToEmpty();
	}
	
	/// <summary>
	/// Forgetting the vertical direction lets the next crossing start a fresh sweep; the null block
	/// check skips calls made before Awake has created the blocks.
	/// </summary>
	public void clearToEmpty()
	{
		vertFlowFilling = null;
		if(horzMaterialPropertyBlock == null)
		{
			return;
		}
		if (horzPipe != null)
		{
			horzMaterialPropertyBlock.SetFloat("_FillRightToLeft", 0);
			horzMaterialPropertyBlock.SetFloat("_FlowX", clearLeftX);
			horzPipe.SetPropertyBlock(horzMaterialPropertyBlock);
		}

		if (hasOutlet && vertPipe != null)
		{
			vertMaterialPropertyBlock.SetFloat("_FillBottomUp", 0);
			vertMaterialPropertyBlock.SetFloat("_SectionFlowWorldY", clearTopY);
			vertPipe.SetPropertyBlock(vertMaterialPropertyBlock);
		}

		if(particles != null)
		{
			particles.Stop();
		}
	}

	public void setFilledDirectly()
	{
		if (horzMaterialPropertyBlock == null)
		{
			return;
		}
		// Uses the opposite far values to clearToEmpty: 1000 on the horizontal pipe and -1000 on
		// the vertical pipe.
		if (horzPipe != null)
		{
			horzMaterialPropertyBlock.SetFloat("_FillRightToLeft", 0);
			float val = clearTopY;
			horzMaterialPropertyBlock.SetFloat("_FlowX", val);
			horzPipe.SetPropertyBlock(horzMaterialPropertyBlock);

		}

		if (hasOutlet && vertPipe != null)
		{
			vertMaterialPropertyBlock.SetFloat("_FillBottomUp", 0);
			float val = clearLeftX;
			vertMaterialPropertyBlock.SetFloat("_SectionFlowWorldY", val);
			vertPipe.SetPropertyBlock(vertMaterialPropertyBlock);
		}
	}

	public void updateWithHorziontalFlow(float waterX, bool toFill)
	{
		if (horzPipe == null)
			return;

		// Nothing is written when the front is outside the pipe's span; _FillRightToLeft is 0 when
		// filling and 1 when emptying.
		if (waterX > startX && waterX < endX)
		{
			horzMaterialPropertyBlock.SetFloat("_FillRightToLeft", (toFill ? 0 : 1));
			horzMaterialPropertyBlock.SetFloat("_FlowX", waterX);
			horzPipe.SetPropertyBlock(horzMaterialPropertyBlock);

			if (hasOutlet && vertPipe != null)
			{
				if (waterX > vertPipe.gameObject.transform.position.x)
				{
					if (vertFlowFilling != toFill)
					{
						vertFlowFilling = toFill;
						if (vertFlowRoutine != null)
						{
							StopCoroutine(vertFlowRoutine);
						}
						if(toFill)
						{
							fillVertPipe();
						}
						else
						{
							EmptyVertPipe();
						}
					}
				}
				else
				{
					vertFlowFilling = null;
				}
			}
		}
	}
	
	public void disableHorzPipe()
	{
		if(pipeContainer != null)
		{
			pipeContainer.SetActive(false);
		}
	}

	private void fillVertPipe()
	{
		vertFlowRoutine = StartCoroutine(fillVert());
	}

	private void EmptyVertPipe()
	{
		vertFlowRoutine = StartCoroutine(emptyVert());
	}

	/// <summary>
	/// Sweeps the stream height from the pipe top down to 0.1 below its bottom; for example, a pipe
	/// 1.5 tall at the water speed of 6 takes about 0.27 s.
	/// </summary>
	private IEnumerator fillVert()
	{
		if(vertPipe == null)
		{
			yield return null;
		}

		vertMaterialPropertyBlock.SetFloat("_FillBottomUp", 0);
		float waterStreamY = startVertPipeY;
		while(waterStreamY >= endVertPipeY)
		{
			vertMaterialPropertyBlock.SetFloat("_SectionFlowWorldY", waterStreamY);
			vertPipe.SetPropertyBlock(vertMaterialPropertyBlock);
			waterStreamY -= (fillSpeed * Time.deltaTime);
			yield return new WaitForEndOfFrame();
		}
	}

	private IEnumerator emptyVert()
	{
		if (vertPipe == null)
		{
			yield return null;
		}

		// Same sweep as fillVert, but with _FillBottomUp set to 1.
		vertMaterialPropertyBlock.SetFloat("_FillBottomUp", 1);
		float waterStreamY = startVertPipeY;
		while (waterStreamY >= endVertPipeY)
		{
			vertMaterialPropertyBlock.SetFloat("_SectionFlowWorldY", waterStreamY);
			vertPipe.SetPropertyBlock(vertMaterialPropertyBlock);
			waterStreamY -= (fillSpeed * Time.deltaTime);
			yield return new WaitForEndOfFrame();
		}
	}
}
