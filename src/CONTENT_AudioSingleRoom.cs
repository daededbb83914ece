/*
 * Plays the room's sound effects through two AudioSources: the lights clips share
 * lightsAudioSource, and the spark and tap-water clips share utilityAudioSource. Each play method
 * assigns its clip and calls Play, which cuts off whatever that source was playing. It does
 * nothing when its clip is unassigned.
 */
using UnityEngine;

public class CONTENT_AudioSingleRoom : MonoBehaviour
{
    public AudioClip lightsOn;
    public AudioClip lightsOff;
    public AudioClip electricSpark;
    public AudioClip tapWaterPipes;

    public AudioSource lightsAudioSource;
    public AudioSource utilityAudioSource;

    public void Awake()
    {
        // Only logs the missing source; the component stays enabled.
        if(lightsAudioSource == null || utilityAudioSource == null)
        {
            Debug.LogError("lights and utility audio source missing ", this);
        }
    }

    public void playLightsOnAudio()
    {
        if (lightsOn != null)
        {
            lightsAudioSource.clip = lightsOn;
            lightsAudioSource.Play();
        }
    }

    public void playLightsOffAudio()
    {
        if (lightsOff != null)
        {
            lightsAudioSource.clip = lightsOff;
            lightsAudioSource.Play();
        }
    }

    public void playElectricSparkAudio()
    {
        if (electricSpark != null)
        {
            utilityAudioSource.clip = electricSpark;
            utilityAudioSource.Play();
        }
    }

    public void playTapWaterPipeAudio()
    {
        if (tapWaterPipes != null)
        {
            utilityAudioSource.clip = tapWaterPipes;
            utilityAudioSource.Play();
        }
    }
}
