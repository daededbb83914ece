/*
 * Plays a particle burst when tapped and pulses the TapLightningRod audio variable, which it
 * registers with an audio master list. It also declares the EmotionId holder for a single named
 * string.
 */
using UnityEngine;
using TouchScript.Gestures;

namespace BuildingEnums {
	public static class EmotionId {
		public static string Impatience = "Impatience";
	}
}

public class CONTENT_TapGroundingRod : MonoBehaviour, IAudioVariable {

	public ParticleSystem particleSys;

	private AudioVariableInfo lightningRodTapAudio;

	public void OnTap (TapGesture tapGesture) {
		if (particleSys != null) {
			particleSys.Play ();

			// The audio pulse sits inside the particle check, so a tap with no particle system
			// assigned makes no sound either.
			if (lightningRodTapAudio != null) {
				lightningRodTapAudio.pulseValue (1);
			}
		}
	}

	public void registerAudioVariables (AudioVariableMasterList master) {
		master.registerAudioVariable ("TapLightningRod", ref lightningRodTapAudio, 0);
	}
}
