/*
 * Plays clips through an AudioSource, using the assigned source or else the first one on the same
 * object. A play request is dropped when the component is disabled, when no source is found, or
 * when waitUntilFinished is set and the source is still playing. Otherwise the optional pitch,
 * volume and loop overrides are written to the source and it plays.
 */
using UnityEngine;

/// <summary>
/// Audio helper class. Will wrap audio options, such as looping, etc.
/// Will also filter repeats and silence sounds before passing them into AudioSource
/// </summary>
public class TBPlaySound : MonoBehaviour
{
    [Header("Settings; optionally override")]
    public bool overrideAudioSourceSettings;
    public bool loop;
    public float pitch = 1.0f;
    public float volume = 1.0f;

    [Header("If blank, will use AudioSource's or passed in clip")]
    public AudioClip audioClip;

    [Header("Custom Options")]
    public bool waitUntilFinished;

    [Header("If blank, first AudioSource on this object will be used")]
    public AudioSource specificSource;  //defaults to using first component on object; allows to use specific source if provided

    void Start()
    {	}
    
    /// <summary>
    /// Looked up again on every call rather than cached, so a source added or assigned later is
    /// picked up.
    /// </summary>
    public AudioSource audioSource()
    {
        AudioSource source = specificSource;
        if (source == null)
            source = GetComponent<AudioSource>();
        return source;
    }
    public void stop()
    {
        AudioSource source = audioSource();
        if (source != null)
            source.Stop();
    }
    public void playSound()
    {
        playSound(audioClip);
    }
    public void playSound(AudioClip clip)
    {
        if (enabled)        //option to silence an instance's audio effect by disabling component
        {
            AudioSource source = audioSource();
            // With waitUntilFinished off, a new request restarts the source even if it is
            // mid-play.
            if (source != null && (!source.isPlaying || !waitUntilFinished))
            {
                // Overridden values stay on the AudioSource after this call, so later plays
                // through the same source keep them.
                if (overrideAudioSourceSettings)
                {
                    source.pitch = pitch;
                    source.volume = volume;
                    source.loop = loop;
                }
                // A null clip keeps the clip the source already holds, so playSound() with an
                // empty audioClip replays the source's own clip.
                if (clip != null)
                    source.clip = clip;

                source.Play();
            }
        }
    }
}
