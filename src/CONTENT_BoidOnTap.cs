/*
 * Converts a tap into a world-space trigger at the tapped point for an area effect, then pulses a
 * bird or UFO tap sound. Nothing happens when effectPhysics is unset.
 */
using UnityEngine;

public class CONTENT_BoidOnTap : MonoBehaviour, IAudioVariable 
{
	public SCR_AreaEffectPhysics effectPhysics;

	public Camera targetCamera;

	public bool isUFO;

	private AudioVariableInfo _tapBirdVariable;
	private AudioVariableInfo _tapUFOVariable;

	public bool isBird = true;

	public void Awake()
	{
		if(targetCamera == null)
		{
			targetCamera = Camera.main;
		}
	}
	
	public void OnTap (TouchScript.Gestures.TapGesture gesture)
	{
		if(effectPhysics != null)
		{
			Vector3 worldPoint = targetCamera.ScreenToWorldPoint(gesture.ScreenPosition);
			// z is flattened to 0 so the point lies on the 2D plane.
			worldPoint.z = 0.0f;
			effectPhysics.externalTriggerClick(worldPoint);

			if (_tapBirdVariable != null && isBird)
			{
                _tapBirdVariable.pulseValue(1.0f);
			}

			if (isUFO && _tapUFOVariable != null)
			{
                _tapUFOVariable.pulseValue(1.0f);
			}
		}
	}

	public void registerAudioVariables (AudioVariableMasterList master)
	{
		// isBird takes priority. With both flags set, only TapBird is registered, so the UFO pulse
		// never fires.
		if (isBird)
		{
			master.registerAudioVariable("TapBird", ref _tapBirdVariable, 0.0f);
		}
		else if(isUFO)
		{
			master.registerAudioVariable("TapUFO", ref _tapUFOVariable, 0.0f);
		}
	}
}
