/*
 * Animates a utility front moving leftwards along one room's horizontal pipe and then down its
 * optional outlet pipes. It does this by writing shader values into per-renderer
 * MaterialPropertyBlocks. Awake creates the blocks, and Start caches the pipe edges from renderer
 * bounds and resets everything to empty. After that, the horizontal sweep calls
 * updateWithHorziontalFlow each frame with the front's world X. When the front is inside this
 * pipe, a coroutine sweeps the vertical pipes from top to bottom, filling or emptying them.
 * clearToEmpty and setFilledDirectly jump straight to an end state.
 */
using UnityEngine;
using System.Collections;

public class UtilityFlowPerRoom_ToLeft : MonoBehaviour {

	/// <summary>
	/// Flow positions far outside any pipe: clearToEmpty writes +clearX and +clearTopY, and
	/// setFilledDirectly writes their negatives.
	/// </summary>
	const float clearX = 1000f;
	const float clearTopY = 1000f;
	/// <summary>
	/// Vertical front speed in world units per second, chosen in Start by utilityType; a 3-unit
	/// outlet takes 1 s for water and 0.15 s for electricity.
	/// </summary>
	const float fillSpeedWater = 3f;
	const float fillSpeedElectric = 20f;

	public BuildingEnums.UtilityType utilityType;

	[Header("Pipe going leftwards direction")]
	public MeshRenderer horzPipe;
	[Header("Rooms with water outlets are kitchen bathroom etc")]
	public bool hasOutlet;
	[HideUnlessAttribute("hasOutlet", false)]
	public MeshRenderer vertPipe0;
	[Header("Leave empty if n/a")]
	[HideUnlessAttribute("hasOutlet", false)]
	public MeshRenderer vertPipe1;
	[Header("Leave empty if none")]
	[HideUnlessAttribute("hasOutlet", false)]
	public ParticleSystem particles;
	[Header("for disabling pipe + fill when pipe reached end before this room")]
	[Header("Fill mesh + Empty Pipe mesh")]
	public GameObject pipeContainer;

	/// <summary>
	/// Set in Start: startX is the pipe's right edge and endX its left edge minus a 0.1 margin.
	/// </summary>
	float endX, startX;
	float startVertPipeY, endVertPipeY;
	float fillSpeed;
	/// <summary>
	/// Makes the vertical sweep start once per pass. vertFlowToFill records which direction is
	/// running, so a direction flip can restart it.
	/// </summary>
	bool vertFlowStarted;
	bool vertFlowToFill;
	MaterialPropertyBlock horzMaterialPropertyBlock;
	MaterialPropertyBlock vertMaterialPropertyBlock0;
	MaterialPropertyBlock vertMaterialPropertyBlock1;

	public void Awake(){
		horzMaterialPropertyBlock = new MaterialPropertyBlock ();
		vertMaterialPropertyBlock0 = new MaterialPropertyBlock ();
		if (vertPipe1 != null) {
			vertMaterialPropertyBlock1 = new MaterialPropertyBlock ();
		}
	}

	public void Start(){
		// For a pipe spanning x 2 to 5, startX is 5 and endX is 1.9, so the front counts as in
		// this pipe for 1.9 <= waterX < 5.
		startX = horzPipe.bounds.max.x;
		endX = horzPipe.bounds.min.x - 0.1f;
		// Vertical edges are only read when hasOutlet is set, so vertPipe0 must be assigned in
		// that case.
		if (hasOutlet) {
			startVertPipeY = vertPipe0.bounds.max.y;
			endVertPipeY = vertPipe0.bounds.min.y - 0.1f;
		}
		fillSpeed = (utilityType == BuildingEnums.UtilityType.Water ? fillSpeedWater : fillSpeedElectric);
		clearToEmpty ();
	}

	/// <summary>
	/// Puts all pipes into the empty marker state at once and stops the outlet particles. Clearing
	/// vertFlowStarted lets the next horizontal pass start the vertical sweep again.
	/// </summary>
	public void clearToEmpty(){
		// Returns early if Awake has not run yet, for example on an inactive object, because the
		// blocks would still be null.
		if (horzMaterialPropertyBlock == null) {
			return;
		}
		vertFlowStarted = false;
		horzMaterialPropertyBlock.SetFloat ("_FillRightToLeft", 1f);
		horzMaterialPropertyBlock.SetFloat ("_FlowX", clearX);
		horzPipe.SetPropertyBlock (horzMaterialPropertyBlock);

		if (hasOutlet) {
			vertMaterialPropertyBlock0.SetFloat ("_FillBottomUp", 0f);
			vertMaterialPropertyBlock0.SetFloat ("_SectionFlowWorldY", clearTopY);
			vertPipe0.SetPropertyBlock (vertMaterialPropertyBlock0);

			if (vertPipe1 != null) {
				vertMaterialPropertyBlock1.SetFloat ("_FillBottomUp", 0f);
				vertMaterialPropertyBlock1.SetFloat ("_SectionFlowWorldY", clearTopY);
				vertPipe1.SetPropertyBlock (vertMaterialPropertyBlock1);
			}
		}

		if (particles != null) {
			particles.Stop ();
		}
	}

	/// <summary>
	/// Writes the negated markers to show the full state without animation; the particles are left
	/// as they are.
	/// </summary>
	public void setFilledDirectly(){
		if (horzMaterialPropertyBlock == null) {
			return;
		}
		horzMaterialPropertyBlock.SetFloat ("_FillRightToLeft", 1f);

		vertFlowStarted = false;
		float filledX = clearX * -1;
		horzMaterialPropertyBlock.SetFloat ("_FlowX", filledX);
		horzPipe.SetPropertyBlock (horzMaterialPropertyBlock);

		if (hasOutlet) {
			vertMaterialPropertyBlock0.SetFloat ("_FillBottomUp", 0f);

			float filledTopY = clearTopY * -1;
			vertMaterialPropertyBlock0.SetFloat ("_SectionFlowWorldY", filledTopY);
			vertPipe0.SetPropertyBlock (vertMaterialPropertyBlock0);

			if (vertPipe1 != null) {
				vertMaterialPropertyBlock1.SetFloat ("_FillBottomUp", 0f);
				vertMaterialPropertyBlock1.SetFloat ("_SectionFlowWorldY", filledTopY);
				vertPipe1.SetPropertyBlock (vertMaterialPropertyBlock1);
			}
		}
	}

	/// <summary>
	/// toFill sets _FillRightToLeft to 1 or 0 and selects which vertical coroutine runs.
	/// </summary>
	public void updateWithHorziontalFlow(float waterX, bool toFill){
		// Outside this pipe's range the call does nothing, so the last written values stay in
		// place.
		if (waterX < startX && waterX >= endX) {
			horzMaterialPropertyBlock.SetFloat ("_FillRightToLeft", toFill == true ? 1 : 0);
			horzMaterialPropertyBlock.SetFloat ("_FlowX", waterX);
			horzPipe.SetPropertyBlock (horzMaterialPropertyBlock);

			if (hasOutlet) {
				// Starts the vertical sweep the first time the front is in range, and restarts it
				// only when the direction flips; later calls in the same direction only move the
				// horizontal front.
				if (waterX >= endX && (!vertFlowStarted || vertFlowToFill != toFill)) {
					vertFlowStarted = true;
					vertFlowToFill = toFill;
					// Stops an earlier fill or empty sweep so it does not keep writing to the same
					// blocks.
					StopAllCoroutines ();
					if (toFill == true) {
						fillVertPipe ();
					} else {
						EmptyVertPipe ();
					}
				}
			}
		}
	}

	public void disableHorzPipe(){
		if (pipeContainer != null) {
			pipeContainer.SetActive (false);
		}
	}

	void fillVertPipe(){
		StartCoroutine (fillVert ());
	}
	void EmptyVertPipe(){
		StartCoroutine (emptyVert ());
	}
	/// <summary>
	/// Lowers _SectionFlowWorldY from the pipe top to 0.1 below its bottom at fillSpeed, with
	/// _FillBottomUp at 0. For a top of 6 and a bottom of 3, water takes about (6 - 2.9) / 3 = 1.03
	/// s.
	/// </summary>
	IEnumerator fillVert(){
		vertMaterialPropertyBlock0.SetFloat ("_FillBottomUp", 0f);
		if (vertPipe1 != null) {
			vertMaterialPropertyBlock1.SetFloat ("_FillBottomUp", 0f);
		}

		float waterStreamY = startVertPipeY;
		while (waterStreamY >= endVertPipeY) {
			vertMaterialPropertyBlock0.SetFloat ("_SectionFlowWorldY", waterStreamY);
			vertPipe0.SetPropertyBlock (vertMaterialPropertyBlock0);
			if (vertPipe1 != null) {
				vertMaterialPropertyBlock1.SetFloat ("_SectionFlowWorldY", waterStreamY);
				vertPipe1.SetPropertyBlock (vertMaterialPropertyBlock1);
			}
			waterStreamY -= fillSpeed * Time.deltaTime;
			yield return new WaitForEndOfFrame ();
		}
	}

	IEnumerator emptyVert(){
		// The same downward sweep as fillVert; the only difference is that _FillBottomUp is set to
		// 1.
		vertMaterialPropertyBlock0.SetFloat ("_FillBottomUp", 1f);
		if (vertPipe1 != null) {
			vertMaterialPropertyBlock1.SetFloat ("_FillBottomUp", 1f);
		}

		float waterStreamY = startVertPipeY;
		while (waterStreamY >= endVertPipeY) {
			vertMaterialPropertyBlock0.SetFloat ("_SectionFlowWorldY", waterStreamY);
			vertPipe0.SetPropertyBlock (vertMaterialPropertyBlock0);
			if (vertPipe1 != null) {
				vertMaterialPropertyBlock1.SetFloat ("_SectionFlowWorldY", waterStreamY);
				vertPipe1.SetPropertyBlock (vertMaterialPropertyBlock1);
			}
			waterStreamY -= fillSpeed * Time.deltaTime;
			yield return new WaitForEndOfFrame ();
		}
	}
}
