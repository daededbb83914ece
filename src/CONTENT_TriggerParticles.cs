/*
 * Plays a particle system and pulses the "Radio Wave" audio variable on each tap; before
 * registration in Start fills the field, the pulse is skipped.
 */
using UnityEngine;

public class CONTENT_TriggerParticles : TopperTapAction, IAudioVariable {

	public ParticleSystem particles;

	AudioVariableInfo _radioWaveAudio;

	public override void actionOnTap(){
		if (particles != null) {
			particles.Play ();
		}

		if (_radioWaveAudio != null) {
			_radioWaveAudio.pulseValue (1f);
		}
	}

	public void registerAudioVariables( AudioVariableMasterList master ) {
		master.registerAudioVariable( "Radio Wave", ref _radioWaveAudio );
	}

	void Start () {
		AudioVariableMasterList.registerAudioVariables( this );
	}
}
