using UnityEngine;

public class ToiletParticle : MonoBehaviour
{
	public Rigidbody2D body;

	public AudioClip[] clips;
	public AudioSource audioSource;
	
	ClogPipesParticle lastClogger;
	bool _audioHasNotPlayed = true;
	
	public float cachedY { get; private set; }
	
	void Start()
	{
		if (_audioHasNotPlayed && clips.Length > 0)
		{
			_audioHasNotPlayed = false;
			int r = Random.Range(0, clips.Length);
			audioSource.PlayOneShot(clips[r]);
		}
	}
	
	void OnCollisionEnter2D(Collision2D coll)
	{
		
		var particle = coll.gameObject.GetComponent<ToiletParticle>();
		
		if (particle != null && particle.lastClogger != null)
		{		
			Freeze(particle.lastClogger);
		}
		
	}
	
	public void Freeze(ClogPipesParticle clogPipesParticle)
	{
		if (clogPipesParticle == lastClogger)
		{
			// if we're colliding with another particle and we have the same last clogger then no need to freeze
			return;
		}
		
		if (body.isKinematic)
		{
			// this can happen if someone tries to unclog the pipe and multiple particles are moving at it.
			// first one will unfreeze then the rest will collide and freeze, but they are set to isKinematic already so skip it.
			return;
		}
		
		CancelInvoke("DestroyOffscreen");
		
		body.isKinematic = true;
		lastClogger = clogPipesParticle;
		lastClogger.AddToBlockedParticles(this);
		cachedY = this.transform.position.y;
	}
	
	public void Unfreeze()
	{
		if (body != null)
		{
			body.isKinematic = false;
			body.velocity = Vector2.down;
			Invoke("DestroyOffscreen", 4);
		}
	}
	
	void DestroyOffscreen()
	{
		Object.Destroy(this.gameObject);
	}
}
