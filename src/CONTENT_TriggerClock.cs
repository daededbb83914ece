/*
 * Plays a clock flourish on tap: pulses audio, spins the hour and minute hands two full turns in
 * opposite directions, and speeds the gears up and back down. Awake snapshots each gear's base
 * angular velocity so every tap scales from those base values.
 */
using UnityEngine;
using DG.Tweening;

public class CONTENT_TriggerClock : TopperTapAction, IAudioVariable {

	public ClockHands clockHands;
	public TBRotateForever[] gears;

	float[] _gearVelocities;

	AudioVariableInfo _clockTapAudio;

	public void registerAudioVariables(AudioVariableMasterList master) {
		master.registerAudioVariable("Clock Tap Audio", ref _clockTapAudio);
	}

	public void OnEnable () {
		AudioVariableMasterList.registerAudioVariables(this);
	}

	public void OnDisable () {
	}

	void Awake(){
		if (gears != null) {
			if (gears.Length > 0) {
				_gearVelocities = new float[gears.Length];

				for (int i = 0; i < gears.Length; i++) {
					// Base speeds are kept so repeated taps rescale from the originals and never
					// compound.
					_gearVelocities [i] = gears [i].angularVelocity;
				}
			}
		}
	}

	public override void actionOnTap(){

		if (_clockTapAudio != null) {
			_clockTapAudio.pulseValue (1f);
		}

		if (clockHands != null) {
			// Hands are switched off for the spin and switched back on only when the longer tween
			// ends.
			clockHands.enabled = false;

			// Integer Random.Range excludes its maximum, so this yields 0 or 1, giving -1 or 1.
			int reversed = (Random.Range (0, 2) == 0 ? -1 : 1);

			// 720 degrees is two full turns, added to the current local rotation; the minute hand
			// uses the opposite sign.
			Tweener hourTween = clockHands.hourHand.DOLocalRotate (Vector3.forward * 720 * reversed, Random.Range(1f,1.5f),RotateMode.LocalAxisAdd);
			Tweener minuteTween = clockHands.minuteHand.DOLocalRotate (Vector3.forward * 720 * -reversed, Random.Range(1f,1.5f),RotateMode.LocalAxisAdd);

			if (hourTween.Duration (true) > minuteTween.Duration (true)) {
				hourTween.OnComplete (() => {
					clockHands.enabled = true;
				});
			} else {
				minuteTween.OnComplete (() => {
					clockHands.enabled = true;
				});
			}
		}

		if (gears != null) {
			if (gears.Length > 0 && _gearVelocities.Length == gears.Length) {
				// At x = 1 each gear runs at 1 + 45 = 46 times its base speed.
				float extraSpin = 45;

				Sequence s = DOTween.Sequence ();

				Tweener tween = DOTween.To (delegate(float x) {
					for (int i = 0; i < gears.Length; i++) {
						TBRotateForever gear = gears [i];
						gear.angularVelocity = _gearVelocities [i] * (1 + x * extraSpin);
					}
				}, 0f, 1f, .9f).SetEase (Ease.Linear);
				// Ramps linearly from base to peak over 0.9 s, then the appended tween eases back
				// to base over another 0.9 s.
				s.Append (tween);

				Tweener tween2 = DOTween.To (delegate(float x) {
					for (int i = 0; i < gears.Length; i++) {
						TBRotateForever gear = gears [i];
						gear.angularVelocity = _gearVelocities [i] * (1 + x * extraSpin);
					}
				}, 1f, 0f, .9f).SetEase (Ease.OutQuart);
				s.Append (tween2);
			}
		}
	}
}
