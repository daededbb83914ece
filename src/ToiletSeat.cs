/*
 * Runs one toilet. Items entering its trigger may clog the pipe and spawn a particle inside the
 * bowl, while a plunger plays the plunger animation and unclogs one second later. Clogging
 * instantiates a ClogPipesParticle at pipeClogPos, links it back to this seat and raises the
 * static ToiletClogged event. Unclogging hands off to that particle and raises ToiletUnclogged.
 * The bowl bounds cached in Start place both spawned item particles and random waste positions, so
 * Start must run before either.
 */
using UnityEngine;

public class ToiletSeat : MonoBehaviour, IAudioVariable
{
	[Header("Waste Prefabs")]
	public GameObject pipeClogParticlePrefab;
	public GameObject peeParticlePrefab;
	public GameObject pooParticlePrefab;
	
	[Header("Position Markers")]
	public Transform personUsingToiletPeePosition;
	public Transform personUsingToiletPooPosition;
	public Transform spawnPeeParticlesPos;
	public Transform spawnPooParticlesPos;
	public Transform pipeClogPos;
	
	public BoxCollider2D leftPipeCollider;
	public BoxCollider2D rightPipeCollider;
	public BoxCollider2D insideToiletCollider;
	
	public Animator animator;
	
	public ParticleSystem localSplashLeft;
	public ParticleSystem localSplashRight;
	
	
	public bool isDirty { get; set; }
	
	/// <summary>
	/// Non-null while this seat's pipe is clogged, and IsCloggedByObjectOnThisFloor reports exactly
	/// that.
	/// </summary>
	private ClogPipesParticle _particleCloggingPipe;

	private float _insideToiletMinX;
	private float _insideToiletMaxX;
	private float _insideToiletMaxY;
	private int _debugFillWithPooSpawnCount;
	
	public delegate void ToiletClogPipe( ToiletSeat seat);
	/// <summary>
	/// These events are static, so a subscriber hears every seat; the seat is passed as the
	/// argument.
	/// </summary>
	public static event ToiletClogPipe ToiletClogged;
	public static event ToiletClogPipe ToiletUnclogged;
	
	private AudioVariableInfo _plungerAudio;
	private AudioVariableInfo _clogAudio;
	
	public void registerAudioVariables(AudioVariableMasterList master)
	{
		master.registerAudioVariable("Plunger Audio", ref _plungerAudio);
		master.registerAudioVariable("Clog Audio", ref _clogAudio);
	}
	
	void Start()
	{
		AudioVariableMasterList.registerAudioVariables(this);
		
		isDirty = false;
		// The bowl is narrowed by .005 on each side in x, and its top is raised by .005.
		_insideToiletMinX = insideToiletCollider.bounds.min.x + .005f;
		_insideToiletMaxX = insideToiletCollider.bounds.max.x - .005f;
		_insideToiletMaxY = insideToiletCollider.bounds.max.y + .005f;
	}
	
	void SpawnTestParticle(Vector3 screenPosition)
	{
		Vector2 worldPos = Camera.main.ScreenToWorldPoint(screenPosition);
		var newParticle = Instantiate(pooParticlePrefab, (Vector3)worldPos + Vector3.up * .05f, Quaternion.identity) as GameObject;
	}
	
	public bool IsCloggedByObjectOnThisFloor()
	{
		return _particleCloggingPipe != null;
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		var toilet = other.GetComponent<ToiletInteraction>();
		
		if (toilet != null)
		{
			// Every clogging item splashes, but a clog object is created only when none exists, so
			// a seat holds at most one.
			if (toilet.clogsPipe)
			{
				PlaySplashAnimation(other.transform.position.x);
				
				// also clog pipes!
				if (_particleCloggingPipe == null)
					ClogPipe();
			}
			
			// A Unity object converts to false here when the prefab field is unassigned.
			if ((bool)toilet.particleToSpawn)
				toilet.SpawnParticle(_insideToiletMinX, _insideToiletMaxX, _insideToiletMaxY);
			
			Destroy(other.gameObject);
		}
		else
		{
			var plunger = other.GetComponent<Plunger>();
			
			if (plunger != null)
			{
				Destroy(other.gameObject);
				PlayPlungerAnimationThenUnclogPipe();
			}
		}
	}
	
	public void PlayPlungerAnimationThenUnclogPipe()
	{
		animator.SetTrigger("Plunger");
		
		if (_plungerAudio != null)
			_plungerAudio.pulseValue(1);

		// The one-second delay gives the plunger animation time before the pipe clears.
		Invoke("UnclogPipe", 1);
	}

	void UnclogPipe()
	{
		if ((bool)_particleCloggingPipe)
		{
			_particleCloggingPipe.UnclogPipe();
			
			if (ToiletUnclogged != null)
				ToiletUnclogged(this);
		}
		
		// Cleared even when there was no clog, so plunging a clear pipe only plays the animation
		// and audio.
		_particleCloggingPipe = null;
		
		isDirty = false;
	}
	
	public void ClogPipe()
	{
		var missingPipeClog = Instantiate(pipeClogParticlePrefab, pipeClogPos.position, Quaternion.identity) as GameObject;
		_particleCloggingPipe = missingPipeClog.GetComponent<ClogPipesParticle>();
		_particleCloggingPipe.toiletSeat = this;
		
		if (_clogAudio != null)
			_clogAudio.pulseValue(1);
		
		if (ToiletClogged != null)
			ToiletClogged(this);
	}
	
	public Vector3 GetRandomWasteSpawnPos()
	{
		// Gives a random x across the bowl, .1 above its cached top, at z 0.
		Vector3 pos = new Vector3(
			Random.Range(_insideToiletMinX, _insideToiletMaxX),
			_insideToiletMaxY + .1f,
			0
			);
		
		return pos;
	}
	
	void PlaySplashAnimation(float splashX)
	{
		localSplashLeft.Play();
		localSplashRight.Play();
		
		Invoke("StopSplashAnimation", 2);
	}

	void StopSplashAnimation()
	{
		localSplashLeft.Stop();
		localSplashRight.Stop();
	}
	
	public void DebugFillWithPoo()
	{
		// Spawns 49 particles one every .1s at the seat's position, because the counter drops
		// before the check and stops on reaching 0.
		_debugFillWithPooSpawnCount = 50;
		DebugFillWithPooLoop();
	}
	
	void DebugFillWithPooLoop()
	{
		_debugFillWithPooSpawnCount --;
		
		if (_debugFillWithPooSpawnCount > 0)
		{
			var newParticle = Instantiate(pooParticlePrefab, transform.position, Quaternion.identity) as GameObject;
			
			Invoke("DebugFillWithPooLoop", .1f);
		}
	}
}
