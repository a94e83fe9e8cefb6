// Stand-in for Unity's legacy Animation and the Animator: which clip or state plays, its time and speed, the parameters set; nothing is animated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
    }

    [Serializable]
    public sealed class AnimationState
    {
        internal bool playing;
        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
        public bool enabled { get { return playing; } set { playing = value; } }
        public float weight { get; set; }
        public WrapMode wrapMode { get; set; }
        public int layer { get; set; }
    }

    public sealed class Animation : Behaviour, IEnumerable, IMediaTick
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        AnimationClip clipField;
        WrapMode wrapModeField;

        public AnimationClip clip
        {
            get { return clipField; }
            set { clipField = value; if (value != null && this[value.name] == null) AddClip(value, value.name); }
        }
        public WrapMode wrapMode
        {
            get { return wrapModeField; }
            set { wrapModeField = value; foreach (AnimationState s in states) s.wrapMode = value; }
        }
        public bool isPlaying { get { return states.Any(s => s.playing); } }
        public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapModeField });
        }
        public void RemoveClip(string clipName) { states.RemoveAll(s => s.name == clipName); }
        public void RemoveClip(AnimationClip clip) { states.RemoveAll(s => s.clip == clip); }
        public int GetClipCount() { return states.Count; }
        public AnimationClip GetClip(string name) { return this[name]?.clip; }

        public bool Play() { return Play(PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode) { return clipField != null && Play(clipField.name, mode); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState state = this[animation];
            if (state == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
            foreach (AnimationState s in states)
                if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer)) Stop(s);
            if (!state.playing) state.time = state.speed < 0f ? state.length : 0f;
            state.playing = true;
            state.weight = 1f;
            return true;
        }
        public void CrossFade(string animation) { Play(animation, PlayMode.StopSameLayer); }
        /// <summary>
        /// fadeLength is ignored and the clip starts playing at once, while Unity blends it in over
        /// that time.
        /// </summary>
        public void CrossFade(string animation, float fadeLength) { Play(animation, PlayMode.StopSameLayer); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
        public void Stop() { foreach (AnimationState s in states) Stop(s); }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) Stop(s); }
        static void Stop(AnimationState s) { s.playing = false; s.time = 0f; s.weight = 0f; }
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.playing; }
        public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }
        public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0f; }
        /// <summary>
        /// Does nothing in this stub, while Unity's Sample evaluates the animations at their
        /// current time.
        /// </summary>
        public void Sample() { }
        public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }

        void IMediaTick.Tick(bool on, bool turnedOn, bool turnedOff)
        {
            if (!on) return;
            foreach (AnimationState s in states)
            {
                if (!s.playing) continue;
                s.time += Time.deltaTime * s.speed;
                WrapMode wrap = s.wrapMode == WrapMode.Default ? WrapMode.Once : s.wrapMode;
                bool ended = s.speed >= 0f ? s.time >= s.length : s.time <= 0f;
                if (ended && wrap == WrapMode.Once) Stop(s);
            }
        }
    }

    public struct AnimatorStateInfo
    {
        internal int full, shortName;
        internal float normalized, len, spd;
        internal bool looping;
        public int fullPathHash { get { return full; } }
        public int shortNameHash { get { return shortName; } }
        public int nameHash { get { return full; } }
        public float normalizedTime { get { return normalized; } }
        public float length { get { return len; } }
        public float speed { get { return spd; } }
        public bool loop { get { return looping; } }
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == full || h == shortName; }
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour, IMediaTick
    {
        /// <summary>
        /// Every state gets this one-second length and a speed of 1, unlike Unity, where length and
        /// speed come from the state's clip and settings.
        /// </summary>
        const float StateLength = 1f;
        [Serializable] sealed class Parameter { public int id; public object value; }
        readonly List<Parameter> parameters = new List<Parameter>();
        AnimatorStateInfo[] layers = new AnimatorStateInfo[0];

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool applyRootMotion { get; set; }

        public static int StringToHash(string name) { return unchecked((int)Crc32.Compute(System.Text.Encoding.UTF8.GetBytes(name ?? ""))); }

        /// <summary>
        /// Any id creates or updates a parameter here, while Unity warns when the controller has no
        /// parameter by that name.
        /// </summary>
        void Set(int id, object value)
        {
            Parameter p = parameters.FirstOrDefault(x => x.id == id);
            if (p == null) parameters.Add(p = new Parameter { id = id });
            p.value = value;
        }
        object Get(int id) { return parameters.FirstOrDefault(x => x.id == id)?.value; }

        public void SetBool(string name, bool value) { Set(StringToHash(name), value); }
        public void SetBool(int id, bool value) { Set(id, value); }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return Get(id) is bool b && b; }
        public void SetFloat(string name, float value) { Set(StringToHash(name), value); }
        public void SetFloat(int id, float value) { Set(id, value); }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { return Get(id) is float f ? f : 0f; }
        public void SetInteger(string name, int value) { Set(StringToHash(name), value); }
        public void SetInteger(int id, int value) { Set(id, value); }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return Get(id) is int i ? i : 0; }
        /// <summary>
        /// The trigger stays true until ResetTrigger, since nothing in this stub consumes it, while
        /// in Unity a transition that fires on it resets it.
        /// </summary>
        public void SetTrigger(string name) { Set(StringToHash(name), true); }
        public void SetTrigger(int id) { Set(id, true); }
        public void ResetTrigger(string name) { Set(StringToHash(name), false); }
        public void ResetTrigger(int id) { Set(id, false); }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            string shortName = stateName.Contains('.') ? stateName.Substring(stateName.LastIndexOf('.') + 1) : stateName;
            string full = stateName.Contains('.') ? stateName : "Base Layer." + stateName;
            Enter(StringToHash(full), StringToHash(shortName), layer, normalizedTime);
        }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer, float normalizedTime) { Enter(stateNameHash, stateNameHash, layer, normalizedTime); }
        /// <summary>
        /// transitionDuration is ignored and the state switches at once, while Unity blends into it
        /// over that time.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName, -1, float.NegativeInfinity); }
        public void CrossFade(int stateNameHash, float transitionDuration) { Play(stateNameHash, -1, float.NegativeInfinity); }

        void Enter(int full, int shortName, int layer, float normalizedTime)
        {
            if (layer < 0) layer = 0;
            if (layer >= layers.Length) Array.Resize(ref layers, layer + 1);
            AnimatorStateInfo cur = layers[layer];
            bool same = cur.len > 0f && (cur.full == full || cur.shortName == shortName);
            float t = !float.IsNegativeInfinity(normalizedTime) ? normalizedTime : same ? cur.normalized : 0f;
            layers[layer] = new AnimatorStateInfo { full = full, shortName = shortName, normalized = t, len = StateLength, spd = 1f };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return layerIndex >= 0 && layerIndex < layers.Length && layers[layerIndex].len > 0f ? layers[layerIndex] : new AnimatorStateInfo { len = StateLength, spd = 1f };
        }

        void IMediaTick.Tick(bool on, bool turnedOn, bool turnedOff)
        {
            if (!on) return;
            for (int i = 0; i < layers.Length; i++)
                if (layers[i].len > 0f) layers[i].normalized += Time.deltaTime * speed / layers[i].len;
        }
    }

    static class Crc32
    {
        static readonly uint[] table = Enumerable.Range(0, 256).Select(n =>
        {
            uint c = (uint)n;
            for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
            return c;
        }).ToArray();
        internal static uint Compute(byte[] data, int offset = 0, int count = -1)
        {
            if (count < 0) count = data.Length - offset;
            uint c = 0xFFFFFFFFu;
            for (int i = offset; i < offset + count; i++) c = table[(c ^ data[i]) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFFu;
        }
    }
}
