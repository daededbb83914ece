/*
 * Tapping the topper pulses the light grid audio and asks an enabled GridColorPattern for a random
 * pattern with argument 0.5. A missing or disabled pattern makes the tap do nothing.
 */
using UnityEngine;

public class CONTENT_SetGridColorPattern : TopperTapAction, IAudioVariable
{
	public GridColorPattern gridColorPattern;

	private AudioVariableInfo _topLightGridAudio;

	public void registerAudioVariables(AudioVariableMasterList master)
	{
		master.registerAudioVariable("Building Top Light Grid Audio", ref _topLightGridAudio, 0);
	}

	private void Start()
	{
		AudioVariableMasterList.registerAudioVariables(this);
	}

    public override void actionOnTap()
    {
        if (gridColorPattern != null && gridColorPattern.enabled)
        {
			if (_topLightGridAudio != null)
			{
				_topLightGridAudio.pulseValue(1);
			}
            gridColorPattern.setRandomPattern(0.5f);
        }
    }
}
