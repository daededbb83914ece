/*
 * Tapping randomizes the flag material's wave amplitude and frequency within the inspector ranges
 * and pulses the Tap Flag audio. Enabling or disabling resets the frequency to 3.
 */
using UnityEngine;

public class CONTENT_FlagTopperAction : MonoBehaviour, IAudioVariable {

	public Material flagMaterial;
	public Vector2 targetAmplitudeMinMax;
	public Vector2 targetFrequencyMinMax;

	private AudioVariableInfo _tapFlagAudio;

	public void actionOnTap()
	{
		flagMaterial.SetFloat("_Amplitude",Random.Range(targetAmplitudeMinMax.x,targetAmplitudeMinMax.y));
		flagMaterial.SetFloat("_Frequency",Random.Range(targetFrequencyMinMax.x,targetFrequencyMinMax.y));
		// Stays null until registration from Start fills it through the ref parameter.
		if (_tapFlagAudio != null)
		{
			_tapFlagAudio.pulseValue(1);
		}
	}

	void OnDisable()
	{
		flagMaterial.SetFloat("_Frequency",3);
	}
	
	void OnEnable()
	{
		flagMaterial.SetFloat("_Frequency",3);
	}

	private void Start()
	{
		AudioVariableMasterList.registerAudioVariables(this);
	}

	public void registerAudioVariables(AudioVariableMasterList master)
	{
		master.registerAudioVariable("Tap Flag", ref _tapFlagAudio, 0);
	}
}
