// Stand-in for Unity's animation, particle and audio components (Animation, AnimationState, AnimationClip,
// AnimationCurve, Animator, ParticleSystem, AudioSource, AudioClip, AudioListener): plain state holders whose
// "playing" ends once the clip's length has passed on the game clock (or never, when looping).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 30f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys) { m_Keys = keys.OrderBy(k => k.time).ToArray(); }
        public AnimationCurve() : this(new Keyframe[0]) { }

        public Keyframe[] keys { get => (Keyframe[])m_Keys.Clone(); set => m_Keys = value.OrderBy(k => k.time).ToArray(); }
        public int length => m_Keys.Length;
        public Keyframe this[int index] => m_Keys[index];
        public WrapMode preWrapMode { get; set; }
        public WrapMode postWrapMode { get; set; }

        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        public int AddKey(Keyframe key)
        {
            m_Keys = m_Keys.Concat(new[] { key }).OrderBy(k => k.time).ToArray();
            return Array.IndexOf(m_Keys, key);
        }

        // Cubic Hermite between keys, as Unity evaluates; clamped outside the key range.
        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0) return 0f;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            Keyframe last = m_Keys[m_Keys.Length - 1];
            if (time >= last.time) return last.value;
            int i = 0;
            while (m_Keys[i + 1].time < time) i++;
            Keyframe a = m_Keys[i], b = m_Keys[i + 1];
            float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
                 + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
        }

        public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
        {
            float s = (v1 - v0) / (t1 - t0);
            return new AnimationCurve(new Keyframe(t0, v0, 0f, s), new Keyframe(t1, v1, s, 0f));
        }

        public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1)
            => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
    }

    [Serializable]
    public sealed class AnimationState
    {
        [NonSerialized] float m_Start = Time.time;
        internal bool m_Playing;

        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; } = 1f;
        public int layer { get; set; }
        public bool enabled { get => m_Playing; set => m_Playing = value; }
        public WrapMode wrapMode { get; set; }
        public float length => clip != null ? clip.length : 1f;
        public float time
        {
            get => (Time.time - m_Start) * speed;
            set => m_Start = Time.time - (speed != 0f ? value / speed : 0f);
        }
        public float normalizedTime
        {
            get => length > 0f ? time / length : 1f;
            set => time = value * length;
        }

        internal bool Running => m_Playing && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever
                                               || speed == 0f || time < length);
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> m_States = new List<AnimationState>();

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }

        public AnimationState this[string name] => m_States.FirstOrDefault(s => s.name == name) ?? (clip != null && clip.name == name ? Add(clip, name) : null);

        AnimationState Add(AnimationClip c, string name)
        {
            var s = new AnimationState { name = name, clip = c, wrapMode = c.wrapMode != WrapMode.Default ? c.wrapMode : wrapMode };
            m_States.RemoveAll(x => x.name == name);
            m_States.Add(s);
            return s;
        }

        public void AddClip(AnimationClip c, string newName) => Add(c, newName);
        public void RemoveClip(string name) => m_States.RemoveAll(s => s.name == name);
        public int GetClipCount() => m_States.Count;
        public AnimationClip GetClip(string name) => this[name]?.clip;

        public bool Play() => clip != null && Play(clip.name);
        public bool Play(PlayMode mode) => Play();
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState s = this[animation];
            if (s == null) return false;
            foreach (AnimationState o in m_States) if (o != s) o.m_Playing = false;
            s.m_Playing = true;
            s.time = 0f;
            return true;
        }
        public void CrossFade(string animation) => Play(animation);
        public void CrossFade(string animation, float fadeLength) => Play(animation);
        public void CrossFade(string animation, float fadeLength, PlayMode mode) => Play(animation, mode);
        public AnimationState PlayQueued(string animation) { Play(animation); return this[animation]; }
        public AnimationState PlayQueued(string animation, QueueMode queue) => PlayQueued(animation);
        public void Blend(string animation) => Play(animation);
        public void Blend(string animation, float targetWeight) => Play(animation);

        public void Stop() { foreach (AnimationState s in m_States) s.m_Playing = false; }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.m_Playing = false; }
        public void Rewind() { foreach (AnimationState s in m_States) s.time = 0f; }
        public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0f; }
        public void Sample() { }
        public bool isPlaying => m_States.Any(s => s.Running);
        public bool IsPlaying(string name) => this[name]?.Running ?? false;

        public IEnumerator GetEnumerator() => m_States.ToList().GetEnumerator();
    }

    // An Animator Controller asset in its plainest form, read from a `.controller` JSON file under Resources:
    // {"default":"Idle","states":{"Attack":{"length":1,"loop":false,"exit":"Idle",
    //   "events":[{"time":0.5,"function":"OnAttackOverEvent"}]}},"transitions":[{"when":"TransCommand","equals":3,"to":"Attack"}]}
    // A transition is taken from any state (not to itself) when its parameter is set to the value; a state that does
    // not loop moves to its exit state when its clip ends; events are sent to the Animator's object as messages.
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];

        internal sealed class State { public string name, exit; public float length = 1f; public bool loop; public List<(float time, string function)> events = new(); }
        internal string m_Default = "";
        internal readonly Dictionary<string, State> m_States = new();
        internal readonly List<(int param, int value, string to)> m_Transitions = new();

        internal static RuntimeAnimatorController Read(string file)
        {
            var c = new RuntimeAnimatorController();
            using var doc = System.Text.Json.JsonDocument.Parse(System.IO.File.ReadAllText(file));
            var root = doc.RootElement;
            if (root.TryGetProperty("default", out var d)) c.m_Default = d.GetString();
            if (root.TryGetProperty("states", out var states))
                foreach (var p in states.EnumerateObject())
                {
                    var st = new State { name = p.Name };
                    if (p.Value.TryGetProperty("length", out var l)) st.length = l.GetSingle();
                    if (p.Value.TryGetProperty("loop", out var lp)) st.loop = lp.GetBoolean();
                    if (p.Value.TryGetProperty("exit", out var x)) st.exit = x.GetString();
                    if (p.Value.TryGetProperty("events", out var evs))
                        foreach (var e in evs.EnumerateArray())
                            st.events.Add((e.GetProperty("time").GetSingle(), e.GetProperty("function").GetString()));
                    c.m_States[p.Name] = st;
                }
            if (root.TryGetProperty("transitions", out var ts))
                foreach (var t in ts.EnumerateArray())
                    c.m_Transitions.Add((Animator.StringToHash(t.GetProperty("when").GetString()), t.GetProperty("equals").GetInt32(), t.GetProperty("to").GetString()));
            c.animationClips = c.m_States.Values.Select(st => new AnimationClip { name = st.name, length = st.length }).ToArray();
            return c;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_Time, m_Length;
        internal bool m_Loop;

        public bool IsName(string name) => name == m_Name || Animator.StringToHash(name) == fullPathHash || name.EndsWith("." + m_Name);
        public bool IsTag(string tag) => tag == tagValue;
        internal string tagValue;
        public int shortNameHash => Animator.StringToHash(m_Name);
        public int nameHash => fullPathHash;
        public int fullPathHash => Animator.StringToHash("Base Layer." + m_Name);
        public int tagHash => Animator.StringToHash(tagValue ?? "");
        public float normalizedTime => m_Length > 0f ? m_Time / m_Length : 0f;
        public float length => m_Length;
        public bool loop => m_Loop;
        public float speed => 1f;
    }

    public sealed class Animator : Behaviour
    {
        internal static readonly List<Animator> s_Live = new List<Animator>();
        readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
        string m_State = "";
        float m_Start, m_Played;
        RuntimeAnimatorController m_Controller;

        public Animator() { s_Live.Add(this); }

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set { m_Controller = value; if (value != null && value.m_Default != "") Play(value.m_Default); }
        }
        public bool applyRootMotion { get; set; }
        public int layerCount => 1;
        public bool isInitialized => true;

        // Java's string hash stands in for Unity's hash: only equality matters to callers.
        public static int StringToHash(string name)
        {
            int h = 0;
            foreach (char c in name) h = unchecked(h * 31 + c);
            return h;
        }

        T Get<T>(int id) => m_Params.TryGetValue(id, out object v) && v is T t ? t : default(T);

        public void SetFloat(string name, float value) => m_Params[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => m_Params[id] = value;
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(name, value);
        public float GetFloat(string name) => Get<float>(StringToHash(name));
        public float GetFloat(int id) => Get<float>(id);
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value)
        {
            m_Params[id] = value;
            if (m_Controller == null) return;
            foreach (var t in m_Controller.m_Transitions)
                if (t.param == id && t.value == value && t.to != m_State) { Play(t.to); break; }
        }
        public int GetInteger(string name) => Get<int>(StringToHash(name));
        public int GetInteger(int id) => Get<int>(id);
        public void SetBool(string name, bool value) => m_Params[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => m_Params[id] = value;
        public bool GetBool(string name) => Get<bool>(StringToHash(name));
        public bool GetBool(int id) => Get<bool>(id);
        public void SetTrigger(string name) => m_Params[StringToHash(name)] = true;
        public void SetTrigger(int id) => m_Params[id] = true;
        public void ResetTrigger(string name) => m_Params.Remove(StringToHash(name));
        public void ResetTrigger(int id) => m_Params.Remove(id);

        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_State = stateName.Contains('.') ? stateName.Substring(stateName.LastIndexOf('.') + 1) : stateName;
            m_Start = Time.time - normalizedTime * StateLength() / (speed != 0f ? speed : 1f);
            m_Played = normalizedTime * StateLength();
        }

        // Advances the current state's clip by the frame's time: fires the events passed, then leaves a finished
        // non-looping state for its exit state.
        internal static void TickAll(float deltaTime)
        {
            s_Live.RemoveAll(a => a.m_Destroyed);
            foreach (Animator a in s_Live.ToArray())
                if (a.m_Controller != null && a.isActiveAndEnabled) a.Tick(deltaTime * a.speed);
        }

        void Tick(float dt)
        {
            if (!m_Controller.m_States.TryGetValue(m_State, out var st) || dt <= 0f) return;
            string state = m_State;
            float from = m_Played, to = m_Played + dt;
            m_Played = to;
            foreach (var e in st.events)
            {
                float t = e.time;
                bool crossed = st.loop ? Crosses(from, to, t, st.length) : (t > from || (from == 0f && t == 0f)) && t <= to;
                if (crossed) gameObject.SendMessage(e.function, SendMessageOptions.DontRequireReceiver);
                if (m_State != state || m_Destroyed) return;
            }
            if (!st.loop && to >= st.length && st.exit != null) Play(st.exit);
        }

        static bool Crosses(float from, float to, float t, float length)
        {
            if (length <= 0f) return false;
            for (float k = (float)Math.Floor(from / length) * length; k <= to; k += length)
                if (k + t > from && k + t <= to) return true;
            return false;
        }
        public void CrossFade(string stateName, float transitionDuration) => Play(stateName);
        public void CrossFade(string stateName, float transitionDuration, int layer) => Play(stateName, layer);
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) => Play(stateName, layer, normalizedTime);

        float StateLength()
        {
            AnimationClip c = runtimeAnimatorController?.animationClips.FirstOrDefault(a => a != null && a.name == m_State);
            return c != null ? c.length : 1f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
            => new AnimatorStateInfo { m_Name = m_State, m_Time = (Time.time - m_Start) * speed, m_Length = StateLength() };
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { m_Name = "" };
        public bool IsInTransition(int layerIndex) => false;
        public void Update(float deltaTime) { }
        public void Rebind() { m_Params.Clear(); m_State = ""; }
    }

    public enum ParticleSystemSimulationSpace { Local, World }

    public sealed class ParticleSystem : Component
    {
        [NonSerialized] float m_Start = Time.time;
        bool? m_Playing;
        bool m_Paused;

        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public float startDelay { get; set; }
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float startRotation { get; set; }
        public Color startColor { get; set; } = Color.white;
        public float emissionRate { get; set; } = 10f;
        public bool enableEmission { get; set; } = true;
        public float playbackSpeed { get; set; } = 1f;
        public float gravityModifier { get; set; }
        public int maxParticles { get; set; } = 1000;
        public ParticleSystemSimulationSpace simulationSpace { get; set; }
        public int particleCount => isPlaying ? 1 : 0;
        public float time
        {
            get => (Time.time - m_Start) * playbackSpeed;
            set => m_Start = Time.time - value / (playbackSpeed != 0f ? playbackSpeed : 1f);
        }

        bool Running => (m_Playing ?? playOnAwake) && (loop || time < duration + startDelay + startLifetime);
        public bool isPlaying => Running && !m_Paused;
        public bool isPaused => m_Paused;
        public bool isStopped => !Running;
        public bool IsAlive() => Running;
        public bool IsAlive(bool withChildren) => Running;

        IEnumerable<ParticleSystem> All(bool withChildren)
            => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in All(withChildren))
            {
                if (!p.m_Paused || !p.Running) p.m_Start = Time.time;
                p.m_Playing = true; p.m_Paused = false;
            }
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { foreach (ParticleSystem p in All(withChildren)) { p.m_Playing = false; p.m_Paused = false; } }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { foreach (ParticleSystem p in All(withChildren)) p.m_Paused = true; }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Emit(int count) { }
        public void Simulate(float t) { time = t; }
        public void Simulate(float t, bool withChildren, bool restart) { time = t; }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; } = 1f;
        public int samples => (int)(length * frequency);
        public int frequency { get; set; } = 44100;
        public int channels { get; set; } = 2;
        public bool isReadyToPlay => true;
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public sealed class AudioSource : Behaviour
    {
        [NonSerialized] float m_Start = Time.time;
        bool? m_Playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }
        public bool ignoreListenerPause { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }
        public float time
        {
            get => Time.time - m_Start;
            set => m_Start = Time.time - value;
        }
        public bool isPlaying => (m_Playing ?? playOnAwake) && clip != null && (loop || time < clip.length);

        public void Play() { m_Playing = true; m_Start = Time.time; }
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) { m_Playing = true; m_Start = Time.time + delay; }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        public void Stop() => m_Playing = false;
        public void Pause() => m_Playing = false;
        public void UnPause() => m_Playing = true;
        public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) { }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
