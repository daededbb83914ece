/*
 * Plays light patterns on a LightSequence: on tap with an audio pulse, one second after each
 * enable when playEveryOnEnable is set, and every 1.5 s when continousPlayPatterns is set.
 * Patterns are chosen randomly or cycled in order.
 */
using UnityEngine;
using System.Collections;

public class CONTENT_TriggerLightPattern:TopperTapAction,IAudioVariable {

	public bool playEveryOnEnable=true;
	public LightSequence.LightPattern[] patterns;
	public TriggerType triggerType;
	public LightSequence lightPattern;

	public bool continousPlayPatterns;

	int _index;

	AudioVariableInfo _topLightAudio;

	public void registerAudioVariables(AudioVariableMasterList master) {
		master.registerAudioVariable("Building Top Light Audio", ref _topLightAudio);
	}

	public void OnEnable(){
		if (playEveryOnEnable && lightPattern.gameObject.activeSelf) {
			Invoke ("triggerLightPattern", 1f);
		}
	}


	IEnumerator Start () {
		AudioVariableMasterList.registerAudioVariables(this);
		if (continousPlayPatterns) {
			// The loop lives in a coroutine, so it stops when the object is deactivated and Start
			// does not run again on re-enable.
			while (true) {
				triggerLightPattern ();
				yield return new WaitForSeconds (1.5f);
			}
		}
	}

	public override void actionOnTap(){
		if (_topLightAudio != null) {
			_topLightAudio.pulseValue (1f);
		}
		triggerLightPattern ();
	}

	public void triggerLightPattern(){
		// Nothing plays while the sequence object is inactive in the hierarchy.
		if (lightPattern.gameObject.activeInHierarchy) {
			if (triggerType == TriggerType.Random) {
				LightSequence.LightPattern pattern = patterns.RandomlySelectValue ();
				if (lightPattern != null) {
					lightPattern.triggerLightPatternOnce (pattern);
				}
			} else if (triggerType == TriggerType.InOrder) {
				// Wrapping before use keeps the index inside the patterns array.
				_index = _index % patterns.Length;

				LightSequence.LightPattern pattern = (patterns [_index]);
				if (lightPattern != null) {
					lightPattern.triggerLightPatternOnce (pattern);
				}

				_index++;
			}
		}
	}
}
