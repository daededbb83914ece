/*
 * Plays one randomly chosen particle system per trigger, or toggles it when
 * alwaysPlayWhenTriggered is off. disableAll stops every listed system.
 */
using UnityEngine;

public class CONTENT_EnableParticle : MonoBehaviour 
{
	public ParticleSystem[] particles;

	public bool alwaysPlayWhenTriggered;
	public void enableParticle()
	{
		ParticleSystem selectedParticle = particles.RandomlySelectValue();
		if(selectedParticle != null)
		{
			if(alwaysPlayWhenTriggered)
			{
                selectedParticle.Play();
			}
			else
			{
				// In toggle mode, a playing system is stopped and an idle one is started.
				if(selectedParticle.isPlaying)
				{
                    selectedParticle.Stop();
				}
				else
				{
                    selectedParticle.Play();
				}
			}
		}
	}
	public void disableAll()
	{
		for(int index = 0; index < particles.Length; index++)
		{
			if(particles[index].isPlaying)
			{
				particles[index].Stop();
			}
		}
	}
}
