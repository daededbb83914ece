/*
 * Spawns birdCount copies of birdPrefab around this object on each tap and pulses the bird audio
 * variable.
 */
using UnityEngine;

public class CONTENT_TriggerBirds :TopperTapAction, IAudioVariable {

	public GameObject birdPrefab;

	public int birdCount=10;
	public float releaseWithinRadius=2f;

	AudioVariableInfo _birdTapAudio;

	public void registerAudioVariables(AudioVariableMasterList master) {
		master.registerAudioVariable("Bird Tap Audio", ref _birdTapAudio);
	}

	void Start () {
		AudioVariableMasterList.registerAudioVariables(this);
	}

	public override void actionOnTap(){
		// The field stays null until registration assigns it through the ref, so early taps skip
		// the pulse.
		if (_birdTapAudio != null) {
			_birdTapAudio.pulseValue (1f);
		}

		for (int i = 0; i < birdCount; i++) {
			Vector3 pos = Vector3.zero;
			// X and y offsets are drawn separately, so birds land in a square of side twice the
			// radius; z stays unchanged.
			pos.x = Random.Range (-releaseWithinRadius, releaseWithinRadius);
			pos.y = Random.Range (-releaseWithinRadius, releaseWithinRadius);

			GameObject bird = Instantiate (birdPrefab) as GameObject;
			bird.transform.position = this.transform.position + pos;
		}
	}
}
