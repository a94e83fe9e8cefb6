// Stand-in for Unity's ParticleSystem (legacy start* properties): play/pause/stop state and time, no particles are simulated.
using System.Linq;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component, IMediaTick
    {
        bool playing, paused;

        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; } = true;
        /// <summary>
        /// Duration drives the time loop below, but the start and emission values are only stored
        /// here, while in Unity they shape the particles that are emitted.
        /// </summary>
        public float duration { get; set; } = 5f;
        public float time { get; set; }
        public float emissionRate { get; set; } = 10f;
        public Color startColor { get; set; } = Color.white;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float startLifetime { get; set; } = 5f;
        public bool isPlaying { get { return playing && !paused; } }
        public bool isPaused { get { return paused; } }
        public bool isStopped { get { return !playing; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            if (!playing || paused) { if (!paused) time = 0f; playing = true; paused = false; }
            if (withChildren) foreach (ParticleSystem ps in Children()) ps.Play(false);
        }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren)
        {
            if (playing) paused = true;
            if (withChildren) foreach (ParticleSystem ps in Children()) ps.Pause(false);
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            playing = paused = false;
            time = 0f;
            if (withChildren) foreach (ParticleSystem ps in Children()) ps.Stop(false);
        }

        System.Collections.Generic.IEnumerable<ParticleSystem> Children()
        {
            return gameObject == null ? Enumerable.Empty<ParticleSystem>() : gameObject.GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this);
        }

        void IMediaTick.Tick(bool on, bool turnedOn, bool turnedOff)
        {
            if (turnedOn && playOnAwake) Play(false);
            if (turnedOff) Stop(false);
            if (!on || !playing || paused) return;
            time += Time.deltaTime;
            if (time < duration) return;
            if (loop) time %= duration > 0f ? duration : 1f;
            else Stop(false);
        }
    }
}
