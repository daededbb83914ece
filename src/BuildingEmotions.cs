/*
 * Drives a building's emotion animator and a slide-in emotion UI from global game events, keeping
 * one happiness value. Handlers for layer, hazard and blackout events are attached in OnEnable and
 * detached in OnDisable. Hazards are counted only while the plumbing layer is the last one
 * enabled, and a curve maps that count to happiness. The UI pivot starts hidden above its resting
 * height. It slides down whenever the emotion is shown, and a pending Invoke slides it back up 8
 * seconds after the last show.
 */
using UnityEngine;
using DG.Tweening;

public class BuildingEmotions : MonoBehaviour
{
	[StateUUID]
	[Header("States/Layers")]
	public int formState;
	[StateUUID]
	public int structureState;
	[StateUUID]
	public int transportState;
	[StateUUID]
	public int plumbingState;
	[StateUUID]
	public int electricityState;
	
	public Transform animateInOutPivot;
	public Animator emotionsAnimator;
	public AddWind addWind;
	public RangeCurve mapBrokenPipesToHappiness;

	int _animationEmotionalState;
	int _lastEnabledStateIndex = -1;
	float _happinessValue = 1f;

	float _massDamperEnabledTime;
	const float IGNORE_SWAY_INTERVAL = 10;
	float _timeSinceMassDamperAdded = 100;

	float _initalY;
	float _offScreenY;

	int _activeHazardsCount;

	void Awake ()
	{
		// Hash the parameter name once so every SetFloat call passes the int id instead of the
		// string.
		_animationEmotionalState = Animator.StringToHash("Emotional State");

		_initalY = animateInOutPivot.localPosition.y;
		// The hidden position is 3 units above the resting height, and AnimateInEmotionUI moves
		// the pivot back down to _initalY.
		_offScreenY = _initalY + 3;
		animateInOutPivot.localPosition = animateInOutPivot.localPosition.SetY(_offScreenY);
	}

	void OnEnable ()
	{
		BuildingLayer.BuildingLayerEnabled += HandleBuildingLayerEnabled;
		BuildingLayer.BuildingLayerDisabled += HandleBuildingLayerDisabled;
		UtilityHazardSign.SignAppears += HandlePipeBrokenSignAppears;
		UtilityHazardSign.SignDisappears += HandlePipeBrokenSignDisappears;
		FireHazard.FireSpreadGlobal += FireHazard_FireSpreadGlobal;
		FireHazard.FireStops += FireHazard_FireStops;
		GlobalElectricityController.BlackoutAnimationFinished += HandleBlackout;
	}

	void OnDisable ()
	{
		BuildingLayer.BuildingLayerEnabled -= HandleBuildingLayerEnabled;
		BuildingLayer.BuildingLayerDisabled -= HandleBuildingLayerDisabled;
		UtilityHazardSign.SignAppears -= HandlePipeBrokenSignAppears;
		UtilityHazardSign.SignDisappears -= HandlePipeBrokenSignDisappears;
		FireHazard.FireSpreadGlobal -= FireHazard_FireSpreadGlobal;
		FireHazard.FireStops -= FireHazard_FireStops;
		GlobalElectricityController.BlackoutAnimationFinished -= HandleBlackout;
	}

	void ChangeHappiness (float delta, bool conditionalUpdateUI = false)
	{
		float oldValue = _happinessValue;
		_happinessValue += delta;

		// With the clamp, a value of 2.5 plus 1 becomes 3. An exact zero is sent to the animator
		// as 0.1, and any other value is passed through unchanged.
		_happinessValue = Mathf.Clamp(_happinessValue, -3f, 3f);

		if (_happinessValue == 0) {
			emotionsAnimator.SetFloat(_animationEmotionalState, 0.1f);
		} else {
			emotionsAnimator.SetFloat(_animationEmotionalState, _happinessValue);
		}

		if (conditionalUpdateUI) {
			// With the conditional flag, the UI reappears only when the integer part changes.
			// Going from 1.5 to 2.0 shows it (1 vs 2), while going from 1.2 to 1.7 does not.
			if (Mathf.FloorToInt(_happinessValue) != Mathf.FloorToInt(oldValue)) {
				AnimateInEmotionUI();
			}
		} else {
			AnimateInEmotionUI();
		}
	}

	void AnimateInEmotionUI ()
	{
		// Cancelling the pending hide and killing the running tween lets a repeated call restart
		// the full 8 second display instead of hiding partway through.
		CancelInvoke("AnimateOutEmotionUI");

		DOTween.Kill(animateInOutPivot, false);
		animateInOutPivot.DOLocalMoveY(_initalY, 0.5f).SetEase(Ease.OutBack);

		Invoke("AnimateOutEmotionUI", 8f);
	}

	void AnimateOutEmotionUI ()
	{
		// Tween out only if the pivot is below the hidden height, so an already hidden pivot is
		// left alone.
		if (animateInOutPivot.localPosition.y < _offScreenY) {
			animateInOutPivot.DOLocalMoveY(_offScreenY, 0.5f).SetEase(Ease.OutExpo);
		}
	}

	void Update ()
	{
		float oldValue = _happinessValue;
	}

	void HandleBuildingLayerEnabled (int stateIndex)
	{
		_lastEnabledStateIndex = stateIndex;

		if (stateIndex == structureState) {
			// Backdates the enable time by IGNORE_SWAY_INTERVAL, which is 10 seconds.
			_massDamperEnabledTime = Time.time - IGNORE_SWAY_INTERVAL;
		} else if (stateIndex == plumbingState) {
			// Entering the plumbing layer resets the hazard count and happiness so counting starts
			// from zero.
			_activeHazardsCount = 0;
			_happinessValue = 0;
		}
	}

	void HandleBuildingLayerDisabled (int stateIndex)
	{
		// Any layer being disabled resets the animator and hides the UI immediately rather than
		// waiting for the timer.
		_happinessValue = 0;
		emotionsAnimator.SetTrigger("Reset");

		CancelInvoke("AnimateOutEmotionUI");
		AnimateOutEmotionUI();
	}

	void HandleBlackout ()
	{
		// A blackout sets -1 directly, skipping the clamp and the zero substitution, and always
		// shows the UI.
		_happinessValue = -1;

		emotionsAnimator.SetFloat(_animationEmotionalState, _happinessValue);
		AnimateInEmotionUI();
	}

	void HandlePipeBrokenSignAppears ()
	{
		IncreaseFireOrBrokenPipe();
	}

	void FireHazard_FireSpreadGlobal (FireHazard hazard, float spreadRadius)
	{
		IncreaseFireOrBrokenPipe();
	}

	void FireHazard_FireStops (FireHazard hazard, float spreadRadius)
	{
		DecreaseFireOrBrokenPipe();
	}

	void HandlePipeBrokenSignDisappears ()
	{
		DecreaseFireOrBrokenPipe();
	}

	void IncreaseFireOrBrokenPipe ()
	{
		// Hazard events arriving while another layer is the last enabled one are ignored and not
		// counted.
		if (_lastEnabledStateIndex == plumbingState) {
			_activeHazardsCount++;

			UpdateEmotionsInPlumbingLayer();
		}
	}

	void DecreaseFireOrBrokenPipe ()
	{
		if (_lastEnabledStateIndex == plumbingState) {
			// Clamped at zero, so stop or disappear events without a matching start cannot push
			// the count negative.
			_activeHazardsCount = Mathf.Max(0, _activeHazardsCount - 1);

			UpdateEmotionsInPlumbingLayer();
		}
	}

	void UpdateEmotionsInPlumbingLayer ()
	{
		float oldValue = _happinessValue;
		_happinessValue = mapBrokenPipesToHappiness.Evaluate(_activeHazardsCount);

		// With no hazards, the animator gets 1 regardless of the curve and the UI is always shown.
		// Otherwise the curve value is used, and the UI shows only when its integer part changes.
		if (_activeHazardsCount == 0) {
			emotionsAnimator.SetFloat(_animationEmotionalState, 1f);
			AnimateInEmotionUI();
		} else {
			emotionsAnimator.SetFloat(_animationEmotionalState, _happinessValue);

			if (Mathf.FloorToInt(_happinessValue) != Mathf.FloorToInt(oldValue)) {
				AnimateInEmotionUI();
			}
		}
	}

	void HandleMassDamperEnabled ()
	{
		_massDamperEnabledTime = Time.time;
	}

}
