using UnityEngine;
using Daltevio;

/// <summary>
/// This class shows / hides gameobjects (showAtLessThan50Percent and showAtMoreThan50Percent, )
/// when the percentage of the scissor on a scissor reveal has changed to more or less than the 50% mark.
/// </summary>
public class OnScissorPercentChangeControls : MonoBehaviour {
	public delegate void ScissorRevealEvent();

	public event ScissorRevealEvent ScissorToLeft;
	public event ScissorRevealEvent ScissorToRight;

	public TBRevealScissor scissor;
	public GameObject showAtLessThan50Percent;
	public GameObject showAtMoreThan50Percent;
	public float errorPercent = .05f;
	
	void OnEnable () {
		TBRevealScissor.RevealScissorChanged += Scissor_RevealScissorChanged;
	}

	void OnDisable () {
		TBRevealScissor.RevealScissorChanged -= Scissor_RevealScissorChanged;
	}

	void Scissor_RevealScissorChanged (TBRevealScissor scissor)
	{
		if (scissor.scissorLeft > .5 + errorPercent) {
			showAtMoreThan50Percent.SetActive(true);
			showAtLessThan50Percent.SetActive(false);
			if (ScissorToRight != null) {
				ScissorToRight();
			}
		}
		else if (scissor.scissorLeft < .5 - errorPercent) {
			showAtMoreThan50Percent.SetActive(false);
			showAtLessThan50Percent.SetActive(true);
			if (ScissorToLeft != null) {
				ScissorToLeft();
			}
		}
	}
}
