/*
 * Pulses this object's scale whenever any TouchTransformBehavior starts a move. It scales up to
 * 1.25 times the scale captured in Awake over .25s, then back over .25s, and the seat asset is
 * parented here so it scales along.
 */
using UnityEngine;
using DG.Tweening;

public class HighightInteractionTarget : MonoBehaviour
{
	public Transform toiletSeatAsset;

	private Vector3 _originalScale;
	
	// Use this for initialization
	void Awake ()
	{
		toiletSeatAsset.SetParent(transform);
		_originalScale = transform.localScale;
	}

	void OnEnable()
	{
		// Paired with the removal in OnDisable, so disabled objects stop reacting.
		TouchTransformBehavior.TransformMoveStartedGlobal += this.HandleTrayItemStartDrag;
	}

	void OnDisable()
	{
		TouchTransformBehavior.TransformMoveStartedGlobal -= this.HandleTrayItemStartDrag;
	}

	void HandleTrayItemStartDrag(TouchTransformBehavior behavior)
	{
		var seq = DOTween.Sequence();
		seq.Append(transform.DOScale(_originalScale * 1.25f, .25f).SetEase(Ease.InOutSine));
		seq.Append(transform.DOScale(_originalScale, .25f).SetEase(Ease.InOutSine));
	}
}
