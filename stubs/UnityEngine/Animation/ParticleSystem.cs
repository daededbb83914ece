// Stand-in for UnityEngine's ParticleSystem (the Unity 5 properties src uses) and ParticleSystemRenderer: a state holder, nothing simulated.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }

    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position, velocity;
            public float startSize, lifetime, startLifetime;
            public Color32 startColor;
        }

        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;
        public float startLifetime { get; set; } = 5f;
        public Color startColor { get; set; } = Color.white;
        public ParticleSystemSimulationSpace simulationSpace { get; set; }

        [System.NonSerialized] List<float> deaths;
        [System.NonSerialized] float addedAt, playStart;
        [System.NonSerialized] bool touched, playing;
        internal override void OnComponentAdded() { addedAt = Time.time; }

        public void Play(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren)) { ps.touched = ps.playing = true; ps.playStart = Time.time; }
        }
        public void Stop(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren)) { ps.touched = true; ps.playing = false; }
        }
        IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        // From Play (or from being added, with playOnAwake) until Stop; without loop, for duration plus startLifetime.
        public bool isPlaying
        {
            get
            {
                if (!gameObject.activeInHierarchy || (touched ? !playing : !playOnAwake)) return false;
                return loop || Time.time < (touched ? playStart : addedAt) + duration + startLifetime;
            }
        }
        public bool isStopped => !isPlaying;

        // Emit keeps count of the particles made and, by their lifetime, of those still alive.
        public void Emit(Particle particle)
        {
            (deaths ?? (deaths = new List<float>())).Add(Time.time + particle.lifetime);
        }
    }

    public sealed class ParticleSystemRenderer : Renderer { }
}
