// Stand-in for UnityEngine's AudioSource/AudioClip/AudioListener and UnityEngine.Audio's mixer: plays on the simulated clock, silent.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip() { }
        // A blank clip: its length is lengthSamples / frequency seconds.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        [System.NonSerialized] float addedAt, playStart = float.NaN, oneShotEnd;
        [System.NonSerialized] bool touched;
        internal override void OnComponentAdded() { addedAt = Time.time; }

        // A source plays from Play until its clip's length (at its pitch) has passed, unless it loops.
        float Duration(AudioClip c) => c.length / Mathf.Max(Mathf.Abs(pitch), 1e-6f);
        /// <summary>Stand-in: raised with the clip when a sound starts (Play with a clip, PlayOneShot), for the player to print.</summary>
        public static event System.Action<AudioSource, AudioClip> Started;
        public void Play() { touched = true; playStart = clip != null ? Time.time : float.NaN; if (clip != null && isActiveAndEnabled) Started?.Invoke(this, clip); }
        public void Stop() { touched = true; playStart = float.NaN; oneShotEnd = 0; }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            oneShotEnd = Mathf.Max(oneShotEnd, Time.time + Duration(clip));
            if (isActiveAndEnabled) Started?.Invoke(this, clip);
        }
        // Until a first Play or Stop, a source with playOnAwake and a clip plays from when it was added.
        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled) return false;
                float start = touched ? playStart : playOnAwake && clip != null ? addedAt : float.NaN;
                bool main = !float.IsNaN(start) && clip != null && (loop || Time.time < start + Duration(clip));
                return main || Time.time < oneShotEnd;
            }
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        internal readonly List<AudioMixerSnapshot> snapshots = new List<AudioMixerSnapshot>();

        // Stand-in: a parameter is exposed once set (a scene exposes one by setting its starting value).
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
        /// <summary>Stand-in: the snapshot last transitioned to.</summary>
        public AudioMixerSnapshot activeSnapshot { get; internal set; }
    }

    public class AudioMixerSnapshot : Object
    {
        // Stand-in: Unity makes snapshots only in the editor; a scene makes one on its mixer with this.
        public AudioMixerSnapshot(AudioMixer mixer, string name) { audioMixer = mixer; this.name = name; mixer.snapshots.Add(this); }
        public AudioMixer audioMixer { get; }
        /// <summary>Stand-in: raised when a mixer moves to a snapshot, for the player to print.</summary>
        public static event System.Action<AudioMixerSnapshot> Transitioned;
        public void TransitionTo(float timeToReach) { audioMixer.activeSnapshot = this; Transitioned?.Invoke(this); }
    }
}
