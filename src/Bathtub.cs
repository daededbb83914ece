/*
 * Reacts to objects entering the bathtub's trigger. Items with a ToiletInteraction or a Plunger
 * are destroyed and a splash plays at their x, and toilet items also pulse the registered splash
 * audio variable. The splash particle systems are stopped in Awake, and again two seconds after
 * each splash through Invoke.
 */
using UnityEngine;

public class Bathtub : MonoBehaviour, IAudioVariable
{
	public GameObject localSplash;
	public ParticleSystem localSplashLeft;
	public ParticleSystem localSplashRight;
	public ParticleSystem wholeBathtubeSplash;

	private AudioVariableInfo _bathrubSplashAudio;
	
	void Awake()
	{
		StopSplashAnimation();
	}
	
	void Start()
	{
		AudioVariableMasterList.registerAudioVariables(this);
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		// ToiletInteraction is checked first, so a plunger only gets the splash and never the
		// audio pulse.
		var toilet = other.GetComponent<ToiletInteraction>();

		if (toilet != null)
		{
			PlaySplashAnimation(other.transform.position.x);
			if (_bathrubSplashAudio != null)
				_bathrubSplashAudio.pulseValue();
			
			Destroy(other.gameObject);
		}
		else
		{
			var plunger = other.GetComponent<Plunger>();

			if (plunger != null)
			{
				Destroy(other.gameObject);
				PlaySplashAnimation(other.transform.position.x);
			}
		}
	}

	public void registerAudioVariables(AudioVariableMasterList master)
	{
		master.registerAudioVariable("Bathtub Splash Audio", ref _bathrubSplashAudio);
	}
	
	void PlaySplashAnimation(float splashX)
	{
		localSplash.transform.position = localSplash.transform.position.SetX(splashX);
		
		localSplashLeft.Play();
		localSplashRight.Play();
		
		wholeBathtubeSplash.Play();

		Invoke("StopSplashAnimation", 2);
	}
	
	void StopSplashAnimation()
	{
		localSplashLeft.Stop();
		localSplashRight.Stop();

		wholeBathtubeSplash.Stop();
	}
}
