/*
 * Plays a random clip from sounds on the required AudioSource when a collision or trigger contact
 * begins with a collider whose shared material is listed in respondToMaterials. A flag switches
 * each event type on or off.
 */
using System;
using UnityEngine;


[RequireComponent (typeof(AudioSource))]
public class TBSoundOnCollision : MonoBehaviour
{
    public AudioClip[] sounds;
    public PhysicsMaterial2D[] respondToMaterials;
    
    public bool listenForOnCollision = true;
    public bool listenForOnTrigger = true;

    private AudioSource _audioSource;

    public virtual void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
    }

	void OnCollisionEnter2D(Collision2D coll)
    {
        if (listenForOnCollision)
            playSound(coll.collider);
    }
    
	void OnTriggerEnter2D (Collider2D collider)
	{
		if (listenForOnTrigger)
			playSound(collider);
	}

    protected bool materialMatches(PhysicsMaterial2D mat)
    {
        // A collider without a material matches only if the array holds a null entry.
        return Array.IndexOf(respondToMaterials, mat) >= 0;
    }

    private void playSound(Collider2D collider)
    {
		if (materialMatches(collider.sharedMaterial) && sounds.Length != 0)
		{
            _audioSource.clip = sounds[UnityEngine.Random.Range(0, sounds.Length)];
			_audioSource.Play();
		}
	}
}
