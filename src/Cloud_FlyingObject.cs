/*
 * A draggable cloud flying object that shifts sideways when enabled, punches its scale and widens
 * its collider on tap, sometimes rains, and shows a trail while dragged. Awake depends on the base
 * setup, then uses the first element of visualsToRotateOnFlip as the visual to punch. The enlarged
 * collider is restored one second after the punch finishes.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(BoxCollider2D))]
public class Cloud_FlyingObject : FlyingObject
{
	private const float maxScale = 1.2f;
	private const float minScale = 1.1f;
	private const float rainProbability = 0.4f;
	private const float cloudForceAddOnTap = 0.1f; 
	private const float cloudMaxSpeed = 0.5f;
	private const float cloudStartSpeed = 0.04f;

	private const float cloudClusterExtentX = 4.0f;

	private const float punchScalar = 3f;

	public ParticleSystem trailOnDrag;
	public ParticleSystem rain;
	
	private GameObject visualParent;
	private Vector2 origColliderSize;
	private BoxCollider2D colliderRef;

	private AudioVariableInfo cloudRainAudio;
	private AudioVariableInfo tapCloudAudio;


	
	public override void Awake()
	{
		base.Awake();
		// With no visual, actionOnTap skips scaling, rain and sounds entirely.
		if(visualsToRotateOnFlip.Length > 0)
		{
			visualParent = visualsToRotateOnFlip[0];
		}
		forceAddOnTap.x = cloudForceAddOnTap;
		maxSpeedX = cloudMaxSpeed;
		colliderRef = GetComponent<BoxCollider2D>();
		// Kept so resetColliderSize can restore the size after taps enlarge the collider.
		origColliderSize = colliderRef.size;
	}

	protected override void actionOnTap ()
	{
		if(visualParent != null)
		{
			float selectedScale = Random.Range(minScale, maxScale);
			// The collider grows by scale times punchScalar; for example, a scale of 1.15 gives
			// 3.45 times the original size.
			Vector2 newBoxColliderSize = new Vector2(selectedScale*origColliderSize.x*punchScalar, selectedScale*origColliderSize.y*punchScalar);
			colliderRef.size = newBoxColliderSize;
			visualParent.transform.DOPunchScale(new Vector3(selectedScale, selectedScale, selectedScale), 0.6f, 3, 0.5f).OnComplete(delegate {
				visualParent.transform.DOScale(new Vector3(1f, 1f, 1f), 0.3f).SetEase(Ease.InSine);
				// Invoke calls resetColliderSize by name one second later. The reset is skipped if
				// the object is inactive by then.
				Invoke("resetColliderSize", 1f);
			});
			if(rain != null)
			{
				// Rain plays on about 40% of taps together with the rain sound. Otherwise only the
				// plain tap sound pulses.
				if(Random.value < rainProbability)
				{
					rain.Play();
					if (cloudRainAudio != null)
					{
                        cloudRainAudio.pulseValue(1.0f);
					}
				}
				else
				{
					if (tapCloudAudio != null)
					{
                        tapCloudAudio.pulseValue(1.0f);
					}
				}

			}
		}
	}

	private void resetColliderSize()
	{
		if(gameObject.activeSelf)
		{
			colliderRef.size = origColliderSize;
		}
	}

	protected override void customSetUpOnEnable ()
	{
		// The offset lies within plus or minus 4 units on x; for example, a draw of -2.5 moves x
		// from 10 to 7.5.
		float randomOffset = Random.Range(-1f*cloudClusterExtentX, cloudClusterExtentX);
		float oldPosX = transform.position.x;
		float selectedPos = oldPosX + randomOffset;
		transform.position = new Vector3(selectedPos, transform.position.y, transform.position.z);
	}

	protected override void actionOnPanStart ()
	{
		if(trailOnDrag != null)
		{
			trailOnDrag.Play();
		}
	}

	protected override void actionOnPanEnd ()
	{
		if(trailOnDrag != null)
		{
			trailOnDrag.Stop();
		}
	}

	public override void registerAudioVariables (AudioVariableMasterList master)
	{
		base.registerAudioVariables (master);
		master.registerAudioVariable ("CloudRain", ref cloudRainAudio, 0.0f);
		master.registerAudioVariable ("TapCloud", ref tapCloudAudio, 0.0f);
	}
}
