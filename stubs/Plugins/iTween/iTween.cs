// Stand-in for the iTween plug-in: each tween is an iTween component added to its target that runs per frame on
// Time.deltaTime ("time" or "speed", "delay", "easetype", "looptype", "islocal", "path"/"movetopath"/"orienttopath")
// and sends its "onstart"/"onupdate"/"oncomplete" messages (with "*target" and "*params") through SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Seven of iTween's ease types, where iTween itself has many more (easeInOutQuad among them);
    /// a string that names one of those makes Enum.Parse in Launch throw an ArgumentException here.
    /// </summary>
    public enum EaseType { linear, easeInQuad, easeOutQuad, easeInCubic, easeOutExpo, easeOutBounce, spring }
    public enum LoopType { none, loop, pingPong }

    enum Kind { Value, Move, Rotate, RotateAdd }

    Hashtable m_Args;
    Kind m_Kind;
    EaseType m_Ease;
    LoopType m_Loop;
    float m_Time, m_Delay, m_Elapsed, m_LastEased;
    bool m_Running, m_Done, m_Reverse, m_Local, m_Orient;
    float m_LookAhead;
    object m_From, m_To;
    Vector3[] m_Path;
    Vector3 m_Start, m_End;

    // ---- launching ----

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable(args.Length / 2);
        // An odd number of arguments gives an empty table here, so the tween that follows runs on
        // defaults (one second, easeOutExpo). iTween itself returns null after logging the same
        // kind of error.
        if (args.Length % 2 != 0)
        {
            Debug.LogError("iTween.Hash needs an even number of arguments");
            return h;
        }
        for (int i = 0; i < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void ValueTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Value);
    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Move);
    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Rotate);
    public static void RotateTo(GameObject target, Vector3 rotation, float time) => RotateTo(target, Hash("rotation", rotation, "time", time));
    public static void RotateAdd(GameObject target, Hashtable args) => Launch(target, args, Kind.RotateAdd);

    public static void RotateBy(GameObject target, Hashtable args)
    {
        args = new Hashtable(args);
        args["amount"] = Amount(args) * 360f;
        Launch(target, args, Kind.RotateAdd);
    }

    public static void LookTo(GameObject target, Vector3 looktarget, float time) => RotateTo(target, Hash("looktarget", looktarget, "time", time));

    public static void Stop(GameObject target)
    {
        foreach (iTween t in target.GetComponents<iTween>()) t.Finish();
    }

    // Editor gizmos: nothing to draw without a renderer.
    public static void DrawPath(Vector3[] path, Color color) { }
    public static void DrawLine(Vector3[] line, Color color) { }

    static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        var a = new Hashtable();
        foreach (DictionaryEntry e in args) a[e.Key.ToString().ToLowerInvariant()] = e.Value;
        iTween t = target.AddComponent<iTween>();
        t.m_Args = a;
        t.m_Kind = kind;
        t.m_Time = t.Float("time", 1f);
        t.m_Delay = t.Float("delay", 0f);
        t.m_Ease = a["easetype"] is string es ? (EaseType)Enum.Parse(typeof(EaseType), es, true) : a["easetype"] is EaseType et ? et : EaseType.easeOutExpo;
        t.m_Loop = a["looptype"] is string ls ? (LoopType)Enum.Parse(typeof(LoopType), ls, true) : a["looptype"] is LoopType lt ? lt : LoopType.none;
        t.m_Local = a["islocal"] is bool b && b;
    }

    // ---- running ----

    void Update()
    {
        if (m_Done) return;
        if (!m_Running)
        {
            m_Delay -= Time.deltaTime;
            if (m_Delay > 0f) return;
            Begin();
        }
        // This always uses the scaled Time.deltaTime. An "ignoretimescale" argument, which iTween
        // honours by timing on real time, is never read here, so a paused time scale freezes every
        // tween.
        m_Elapsed += Time.deltaTime;
        float p = m_Time > 0f ? Mathf.Clamp01(m_Elapsed / m_Time) : 1f;
        Apply(m_Reverse ? 1f - p : p);
        if (p < 1f) return;
        if (m_Loop == LoopType.none) Finish();
        else
        {
            m_Elapsed = 0f;
            if (m_Loop == LoopType.pingPong) m_Reverse = !m_Reverse;
        }
        Callback("oncomplete", null, false);
    }

    void Finish()
    {
        m_Done = true;
        Destroy(this);
    }

    void Begin()
    {
        m_Running = true;
        Callback("onstart", null, false);
        if (m_Kind != Kind.Value)
            foreach (iTween other in GetComponents<iTween>())
                if (other != this && other.m_Running && !other.m_Done && other.m_Kind == m_Kind) other.Finish();
        Transform tr = transform;
        float distance = 0f;
        switch (m_Kind)
        {
            case Kind.Value:
                m_From = Plain(m_Args["from"]);
                m_To = Plain(m_Args["to"]);
                break;
            case Kind.Move:
            {
                Vector3 here = m_Local ? tr.localPosition : tr.position;
                if (m_Args["path"] is Vector3[] path)
                {
                    bool fromHere = !(m_Args["movetopath"] is bool mp) || mp;
                    var pts = new List<Vector3>(path);
                    if (fromHere && (pts.Count == 0 || (pts[0] - here).sqrMagnitude > 1E-8f)) pts.Insert(0, here);
                    m_Path = pts.ToArray();
                }
                else m_Path = new[] { here, Target(m_Args["position"] is Transform pt ? pt.position : m_Args["position"], here) };
                for (int i = 1; i < m_Path.Length; i++) distance += Vector3.Distance(m_Path[i - 1], m_Path[i]);
                m_Orient = m_Args["orienttopath"] is bool o && o;
                m_LookAhead = Float("lookahead", 0.05f);
                break;
            }
            case Kind.Rotate:
            {
                m_Start = m_Local ? tr.localEulerAngles : tr.eulerAngles;
                Vector3 end;
                if (m_Args["looktarget"] is Vector3 look) end = Quaternion.LookRotation(look - tr.position).eulerAngles;
                else end = Target(m_Args["rotation"] is Transform rt ? rt.eulerAngles : m_Args["rotation"], m_Start);
                // The short way round on each axis.
                m_End = m_Start + new Vector3(Mathf.DeltaAngle(m_Start.x, end.x), Mathf.DeltaAngle(m_Start.y, end.y), Mathf.DeltaAngle(m_Start.z, end.z));
                distance = Vector3.Distance(m_Start, m_End);
                break;
            }
            case Kind.RotateAdd:
                m_End = Amount(m_Args);
                distance = m_End.magnitude;
                break;
        }
        if (m_Args.ContainsKey("speed")) m_Time = distance / Float("speed", 1f);
    }

    void Apply(float p)
    {
        float e = Ease(m_Ease, p);
        Transform tr = transform;
        switch (m_Kind)
        {
            case Kind.Value:
                object v;
                // Vector3, Vector2 and Color are lerped, and anything else goes to the float cast.
                // A Rect, which iTween's ValueTo also tweens, therefore throws an
                // InvalidCastException here.
                if (m_From is Vector3 v3) v = Vector3.LerpUnclamped(v3, (Vector3)m_To, e);
                else if (m_From is Vector2 v2) v = Vector2.LerpUnclamped(v2, (Vector2)m_To, e);
                else if (m_From is Color c) v = Color.LerpUnclamped(c, (Color)m_To, e);
                else v = Mathf.LerpUnclamped((float)m_From, (float)m_To, e);
                Callback("onupdate", v, true);
                return;
            case Kind.Move:
                Vector3 pos = Spline(m_Path, e, false);
                if (m_Local) tr.localPosition = pos; else tr.position = pos;
                if (m_Orient)
                {
                    Vector3 ahead = Spline(m_Path, Mathf.Min(1f, e + m_LookAhead), false);
                    if (m_Local && tr.parent != null) ahead = tr.parent.TransformPoint(ahead);
                    if ((ahead - tr.position).sqrMagnitude > 1E-8f) tr.LookAt(ahead);
                }
                break;
            case Kind.Rotate:
                Vector3 euler = Vector3.LerpUnclamped(m_Start, m_End, e);
                if (m_Local) tr.localEulerAngles = euler; else tr.eulerAngles = euler;
                break;
            case Kind.RotateAdd:
                tr.Rotate(m_End * (e - m_LastEased), Space.Self);
                m_LastEased = e;
                break;
        }
        Callback("onupdate", null, false);
    }

    void Callback(string key, object value, bool withValue)
    {
        if (!(m_Args[key] is string method)) return;
        GameObject target = m_Args[key + "target"] as GameObject ?? gameObject;
        if (target == null) return;
        target.SendMessage(method, withValue ? value : m_Args[key + "params"], SendMessageOptions.DontRequireReceiver);
    }

    // ---- arguments ----

    float Float(string key, float fallback) => m_Args[key] is IConvertible c ? Convert.ToSingle(c) : fallback;

    static object Plain(object v) => v is IConvertible c && !(v is string) ? Convert.ToSingle(c) : v;

    // A full Vector3 target, or the given start with "x"/"y"/"z" replaced.
    Vector3 Target(object full, Vector3 start)
    {
        if (full is Vector3 v) return v;
        if (m_Args["x"] is IConvertible x) start.x = Convert.ToSingle(x);
        if (m_Args["y"] is IConvertible y) start.y = Convert.ToSingle(y);
        if (m_Args["z"] is IConvertible z) start.z = Convert.ToSingle(z);
        return start;
    }

    static Vector3 Amount(Hashtable a)
    {
        if (a["amount"] is Vector3 v) return v;
        return new Vector3(a["x"] is IConvertible x ? Convert.ToSingle(x) : 0f,
            a["y"] is IConvertible y ? Convert.ToSingle(y) : 0f, a["z"] is IConvertible z ? Convert.ToSingle(z) : 0f);
    }

    // ---- curves ----

    static float Ease(EaseType type, float t)
    {
        if (t <= 0f) return 0f;
        if (t >= 1f) return 1f;
        switch (type)
        {
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return t * (2f - t);
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutExpo: return 1f - Mathf.Pow(2f, -10f * t);
            // This spring is a damped cosine, 1 - (1-t)^2 * cos(3.5πt). iTween's own spring curve
            // uses a different formula, so the overshoot and its timing differ from iTween's. For
            // example, at t = 0.5 this gives 1 - 0.25 * cos(1.75π) ≈ 0.82.
            case EaseType.spring: return 1f - (1f - t) * (1f - t) * Mathf.Cos(t * 3.5f * Mathf.PI);
            case EaseType.easeOutBounce:
                if (t < 1f / 2.75f) return 7.5625f * t * t;
                if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                t -= 2.625f / 2.75f;
                return 7.5625f * t * t + 0.984375f;
            default: return t;
        }
    }

    // Catmull-Rom curve through the points, u in [0,1] spread evenly over the segments (a closed ring when loop).
    internal static Vector3 Spline(IList<Vector3> p, float u, bool loop)
    {
        int count = p.Count, segments = loop ? count : count - 1;
        if (segments <= 0) return count > 0 ? p[0] : Vector3.zero;
        float s = Mathf.Clamp01(u) * segments;
        int i = Mathf.Min((int)s, segments - 1);
        float t = s - i;
        Vector3 b = p[i], c = p[(i + 1) % count];
        Vector3 a = loop ? p[(i - 1 + count) % count] : i > 0 ? p[i - 1] : 2f * b - c;
        Vector3 d = loop ? p[(i + 2) % count] : i + 2 < count ? p[i + 2] : 2f * c - b;
        return 0.5f * (2f * b + (c - a) * t + (2f * a - 5f * b + 4f * c - d) * (t * t) + (3f * b - a - 3f * c + d) * (t * t * t));
    }
}
