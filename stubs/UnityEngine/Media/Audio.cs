// Stand-in for Unity's audio (AudioSource, AudioClip, AudioListener): play state and time per source, nothing is heard; Host.PlayedSounds lists what was played.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length { get { return frequency > 0 ? samples / (float)frequency : 0f; } }

        AudioClip() { }
        /// <summary>
        /// The stream flag is ignored, so the clip only records its name, sample count, channels
        /// and rate; no sample data is kept or read.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }

        // A sound file under Resources: its length from the WAV or Ogg header (0 when unknown).
        internal static AudioClip FromFile(string file)
        {
            var clip = new AudioClip { name = Path.GetFileNameWithoutExtension(file) };
            try
            {
                byte[] b = File.ReadAllBytes(file);
                if (b.Length > 12 && Ascii(b, 0, 4) == "RIFF" && Ascii(b, 8, 4) == "WAVE") clip.ReadWav(b);
                else if (b.Length > 40 && Ascii(b, 0, 4) == "OggS") clip.ReadOgg(b);
            }
            catch (Exception) { }
            return clip;
        }

        static string Ascii(byte[] b, int at, int n) { return System.Text.Encoding.ASCII.GetString(b, at, n); }

        void ReadWav(byte[] b)
        {
            int bits = 16;
            for (int at = 12; at + 8 <= b.Length;)
            {
                string id = Ascii(b, at, 4);
                int size = BitConverter.ToInt32(b, at + 4);
                if (id == "fmt ") { channels = BitConverter.ToInt16(b, at + 10); frequency = BitConverter.ToInt32(b, at + 12); bits = BitConverter.ToInt16(b, at + 22); }
                else if (id == "data") { int frame = Math.Max(1, channels * bits / 8); samples = Math.Min(size, b.Length - at - 8) / frame; break; }
                at += 8 + size + (size & 1);
            }
        }

        void ReadOgg(byte[] b)
        {
            // First page: the Vorbis identification packet (channels, rate); last page: the granule position = samples.
            int body = 27 + b[26];
            if (body + 16 <= b.Length && b[body] == 1 && Ascii(b, body + 1, 6) == "vorbis")
            {
                channels = b[body + 11];
                frequency = BitConverter.ToInt32(b, body + 12);
            }
            for (int at = b.Length - 14; at >= 0; at--)
                if (b[at] == 'O' && b[at + 1] == 'g' && b[at + 2] == 'g' && b[at + 3] == 'S')
                {
                    long granule = BitConverter.ToInt64(b, at + 6);
                    if (granule > 0 && granule < int.MaxValue) samples = (int)granule;
                    break;
                }
        }
    }

    public static class AudioListener
    {
        static float volumeField = 1f;
        public static float volume { get { return volumeField; } set { volumeField = Mathf.Clamp01(value); } }
        public static bool pause { get; set; }
        internal static void Reset() { volumeField = 1f; pause = false; }
    }

    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

    public class AudioSource : Behaviour, IMediaTick
    {
        float volumeField = 1f;
        bool playing, paused;
        float oneShotLeft;

        public AudioClip clip { get; set; }
        public float volume { get { return volumeField; } set { volumeField = Mathf.Clamp01(value); } }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public bool ignoreListenerVolume { get; set; }
        public bool ignoreListenerPause { get; set; }
        public float time { get; set; }
        public bool isPlaying { get { return (playing && !paused) || oneShotLeft > 0f; } }

        public void Play()
        {
            if (clip == null) return;
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            time = 0f;
            playing = true; paused = false;
            Host.PlayedSounds.Add(clip.name);
        }
        /// <summary>
        /// The delay argument is ignored here and the clip starts at once, unlike Unity, which
        /// holds playback back by the given number of samples.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        /// <summary>
        /// The delay is ignored here and the clip starts at once, whereas Unity starts it only
        /// after that many seconds.
        /// </summary>
        public void PlayDelayed(float delay) { Play(); }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        /// <summary>
        /// The volume scale is ignored here, since nothing is heard; in Unity it scales the
        /// loudness of this one shot against the source's volume.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled) return;
            oneShotLeft = Math.Max(oneShotLeft, Math.Max(clip.length, Host.FrameTime / 2f));
            Host.PlayedSounds.Add(clip.name);
        }
        public void Stop() { playing = paused = false; time = 0f; oneShotLeft = 0f; }
        public void Pause() { if (playing) paused = true; }
        public void UnPause() { paused = false; }

        void IMediaTick.Tick(bool on, bool turnedOn, bool turnedOff)
        {
            if (turnedOn && playOnAwake && clip != null && !playing) Play();
            if (turnedOff) Stop();
            if (!on || (AudioListener.pause && !ignoreListenerPause)) return;
            float step = Time.unscaledDeltaTime * Math.Abs(pitch);
            if (oneShotLeft > 0f) oneShotLeft = Math.Max(0f, oneShotLeft - step);
            if (!playing || paused || clip == null) return;
            time += step;
            float length = clip.length;
            if (time < length) return;
            if (loop) time = length > 0f ? time % length : 0f;
            else { playing = false; time = 0f; }
        }
    }

    public static partial class Host
    {
        /// <summary>Names of the clips played (AudioSource.Play/PlayOneShot), in order; cleared by Reset.</summary>
        public static readonly List<string> PlayedSounds = new List<string>();
    }
}
