// Stand-in for Unity's animation, particle and audio components (Animation, AnimationState, AnimationClip,
// AnimationCurve, Animator, ParticleSystem, AudioSource, AudioClip, AudioListener): the Animator runs its controller
// asset on the game clock and a curve evaluates its keys; the others only hold what the game sets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public sealed class AnimationClip : Object
    {
        /// <summary>
        /// Unity works out a clip's length from its data and makes it read-only; here it is a
        /// settable value that starts at 1.
        /// </summary>
        public float length { get; set; } = 1f;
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
    }

    [Serializable]
    public sealed class AnimationState
    {
        public string name { get; set; }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> m_States = new List<AnimationState>();

        public AnimationClip clip { get; set; }

        public AnimationState this[string name] => m_States.FirstOrDefault(s => s.name == name) ?? (clip != null && clip.name == name ? Add(clip, name) : null);

        AnimationState Add(AnimationClip c, string name)
        {
            var s = new AnimationState { name = name };
            m_States.RemoveAll(x => x.name == name);
            m_States.Add(s);
            return s;
        }

        /// <summary>
        /// The clip argument is dropped and only a state with the new name is recorded, while Unity
        /// adds the clip itself under that name.
        /// </summary>
        public void AddClip(AnimationClip c, string newName) => Add(c, newName);

        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        /// <summary>
        /// Nothing plays and the mode is ignored: the call only reports whether that state exists
        /// or can be made from the default clip, where Unity starts the animation and stops others
        /// according to the mode.
        /// </summary>
        public bool Play(string animation, PlayMode mode) => this[animation] != null;

        /// <summary>
        /// Empty here, while Unity stops every animation playing on the component.
        /// </summary>
        public void Stop() { }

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

        public bool IsName(string name) => name == m_Name || Animator.StringToHash(name) == fullPathHash || name.EndsWith("." + m_Name);
        public int fullPathHash => Animator.StringToHash("Base Layer." + m_Name);
    }

    public sealed class Animator : Behaviour
    {
        internal static readonly List<Animator> s_Live = new List<Animator>();
        readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
        string m_State = "";
        float m_Played;
        RuntimeAnimatorController m_Controller;

        public Animator() { s_Live.Add(this); }

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set { m_Controller = value; if (value != null && value.m_Default != "") Play(value.m_Default); }
        }

        // Java's string hash stands in for Unity's hash: only equality matters to callers.
        public static int StringToHash(string name)
        {
            int h = 0;
            foreach (char c in name) h = unchecked(h * 31 + c);
            return h;
        }

        T Get<T>(int id) => m_Params.TryGetValue(id, out object v) && v is T t ? t : default(T);

        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        /// <summary>
        /// A matching transition is taken at once, inside this call and with no blend, while Unity
        /// checks conditions in its next update and blends over the transition's duration.
        /// </summary>
        public void SetInteger(int id, int value)
        {
            m_Params[id] = value;
            if (m_Controller == null) return;
            foreach (var t in m_Controller.m_Transitions)
                if (t.param == id && t.value == value && t.to != m_State) { Play(t.to); break; }
        }
        public int GetInteger(string name) => Get<int>(StringToHash(name));
        public void SetBool(string name, bool value) => m_Params[StringToHash(name)] = value;

        public void Play(string stateName) => Play(stateName, -1, 0f);
        /// <summary>
        /// The layer argument is ignored here.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_State = stateName.Contains('.') ? stateName.Substring(stateName.LastIndexOf('.') + 1) : stateName;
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
                // A function with no receiver is skipped silently here, where Unity logs an error
                // for an animation event without a receiver.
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

        float StateLength()
        {
            AnimationClip c = runtimeAnimatorController?.animationClips.FirstOrDefault(a => a != null && a.name == m_State);
            return c != null ? c.length : 1f;
        }

        /// <summary>
        /// layerIndex is ignored: every layer reports the one current state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
            => new AnimatorStateInfo { m_Name = m_State };
    }

    public sealed class ParticleSystem : Component
    {
        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public float startSize { get; set; } = 1f;
        public float emissionRate { get; set; } = 10f;

        public void Play() => Play(true);
        /// <summary>
        /// Emits nothing and ignores withChildren, unlike Unity, which starts the system's
        /// emission.
        /// </summary>
        public void Play(bool withChildren) { }
        public void Stop() => Stop(true);
        /// <summary>
        /// Does nothing and ignores withChildren, unlike Unity, which stops emission.
        /// </summary>
        public void Stop(bool withChildren) { }
    }

    public sealed class AudioClip : Object
    {
        /// <summary>
        /// Settable with a fixed start value of 1, while Unity's clip length is read-only and comes
        /// from the audio data.
        /// </summary>
        public float length { get; set; } = 1f;
    }

    public sealed class AudioSource : Behaviour
    {
        /// <summary>
        /// Plays nothing, while Unity creates a temporary audio source at the position that plays
        /// the clip and is then removed.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) { }
    }

    public sealed class AudioListener : Behaviour
    {
    }
}
