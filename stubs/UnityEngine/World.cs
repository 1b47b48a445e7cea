// Stand-in for the inside of Unity's player: the live scene (objects and scripts), activation and destruction,
// script messages found by reflection, and the coroutine / Invoke scheduler.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class World
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
        internal static int s_OffSceneDepth;

        internal static bool CreatingInScene => s_OffSceneDepth == 0;

        internal static void Register(GameObject go) => s_Objects.Add(go);
        internal static void Register(MonoBehaviour mb) => s_Behaviours.Add(mb);

        internal static GameObject[] LiveObjects() => s_Objects.Where(g => !g.m_Destroyed).ToArray();
        internal static MonoBehaviour[] Behaviours() => s_Behaviours.Where(b => !b.m_Destroyed).ToArray();

        // Puts an off-scene hierarchy (a fresh clone) into the scene and wakes it.
        internal static void EnterScene(GameObject root)
        {
            foreach (Transform t in root.transform.GetComponentsInChildren<Transform>(true))
            {
                GameObject go = t.gameObject;
                go.m_InScene = true;
                Register(go);
                foreach (Component c in go.m_Components) if (c is MonoBehaviour mb) Register(mb);
            }
            if (root.activeInHierarchy) ActivationChanged(root, true);
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Messages.Call(mb, "Awake", null, false);
            }
            Refresh(mb);
        }

        // Calls OnEnable / OnDisable when the script's effective enabled state changes.
        internal static void Refresh(MonoBehaviour mb)
        {
            bool on = mb.m_Awoken && !mb.m_Destroyed && mb.enabled && mb.m_GameObject.activeInHierarchy;
            if (on == mb.m_OnEnabled) return;
            mb.m_OnEnabled = on;
            Messages.Call(mb, on ? "OnEnable" : "OnDisable", null, false);
        }

        internal static void ActivationChanged(GameObject root, bool nowActive)
        {
            foreach (Component c in root.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                if (nowActive) Wake(mb);
                else
                {
                    Refresh(mb);
                    if (!root.activeInHierarchy) Scheduler.Stop(mb, x => true);
                }
            }
            foreach (Transform child in root.transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) ActivationChanged(child.gameObject, nowActive);
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj, float delay)
            => s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));

        internal static void RunDestroys()
        {
            var due = s_Destroys.Where(d => d.Value <= Time.time).ToList();
            s_Destroys.RemoveAll(d => d.Value <= Time.time);
            foreach (var d in due) Object.DestroyImmediate(d.Key);
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed) return;
            foreach (Component c in go.m_Components.ToArray())
                if (!(c is Transform)) DestroyComponent(c);
            foreach (Transform child in go.transform.m_Children.ToArray()) DestroyGameObject(child.gameObject);
            Transform t = go.transform;
            t.m_Parent?.m_Children.Remove(t);
            t.m_Parent = null;
            t.m_Destroyed = true;
            go.m_Destroyed = true;
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.m_OnEnabled) { mb.m_OnEnabled = false; Messages.Call(mb, "OnDisable", null, false); }
                if (mb.m_Awoken) Messages.Call(mb, "OnDestroy", null, false);
                Scheduler.Stop(mb, x => true);
                Scheduler.CancelInvoke(mb, null);
            }
            c.m_Destroyed = true;
            c.m_GameObject?.m_Components.Remove(c);
        }

        internal static void Compact()
        {
            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        internal static void DestroyScene(bool keepDontDestroy)
        {
            foreach (GameObject go in LiveObjects())
                if (go.transform.m_Parent == null && !(keepDontDestroy && go.m_DontDestroyOnLoad)) DestroyGameObject(go);
            Compact();
        }

        internal static void Clear()
        {
            DestroyScene(false);
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Destroys.Clear();
            s_OffSceneDepth = 0;
            Scheduler.Clear();
        }
    }

    // Script messages by name (private or public, any level of the class chain).
    internal static class Messages
    {
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> s_Cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

        internal static MethodInfo[] Find(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            if (s_Cache.TryGetValue(key, out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1));
            return s_Cache[key] = list.ToArray();
        }

        internal static bool Has(object target, string name) => Find(target.GetType(), name).Length > 0;

        // Calls the method; with an argument a one-parameter overload is preferred. Exceptions are logged.
        internal static object Call(object target, string name, object arg, bool passArg)
        {
            MethodInfo[] ms = Find(target.GetType(), name);
            if (ms.Length == 0) return null;
            MethodInfo m = null;
            if (passArg && arg != null)
                m = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(arg));
            m = m ?? ms.FirstOrDefault(x => x.GetParameters().Length == 0) ?? ms[0];
            object[] args = null;
            if (m.GetParameters().Length == 1)
            {
                Type pt = m.GetParameters()[0].ParameterType;
                args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static bool Send(GameObject go, string name, object value)
        {
            if (!go.activeInHierarchy) return false;
            bool any = false;
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed && Has(mb, name))
                {
                    any = true;
                    Call(mb, name, value, true);
                }
            return any;
        }
    }

    internal enum Phase { Update, Fixed, EndOfFrame }

    internal static class Scheduler
    {
        sealed class Invocation { public MonoBehaviour owner; public string name; public float at, repeat; }

        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { m_Owner = owner, m_Routine = routine };
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.m_StepFrame = Time.frameCount;
            bool more;
            try { more = c.m_Routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (c.m_Done) return;
            if (!more) { Finish(c); return; }
            object w = c.m_Routine.Current;
            if (w is IEnumerator nested) w = Start(c.m_Owner, nested);
            else if (w is WaitForSeconds s) c.m_ResumeAt = Time.time + s.m_Seconds;
            c.m_Wait = w;
        }

        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            s_Coroutines.Remove(c);
            foreach (Coroutine w in s_Coroutines.ToArray())
                if (!w.m_Done && w.m_Wait == c) Step(w);
        }

        static bool Ready(Coroutine c, Phase phase)
        {
            object w = c.m_Wait;
            if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
            if (w is WaitForFixedUpdate) return phase == Phase.Fixed;
            if (phase != Phase.Update) return false;
            if (w is Coroutine inner) return inner.m_Done;
            if (w is WWW www) return www.isDone;
            if (w is AsyncOperation op) return op.isDone;
            if (c.m_StepFrame == Time.frameCount) return false;
            return !(w is WaitForSeconds) || Time.time >= c.m_ResumeAt;
        }

        internal static void Run(Phase phase)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                MonoBehaviour o = c.m_Owner;
                if (o.m_Destroyed || !o.m_GameObject.activeInHierarchy) { c.m_Done = true; s_Coroutines.Remove(c); continue; }
                if (Ready(c, phase)) Step(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
                if (c.m_Owner == (object)owner && match(c)) { c.m_Done = true; s_Coroutines.Remove(c); }
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat)
        {
            if (!Messages.Has(owner, name)) { Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called."); return; }
            s_Invokes.Add(new Invocation { owner = owner, name = name, at = Time.time + time, repeat = repeat });
        }

        internal static void RunInvokes()
        {
            foreach (Invocation i in s_Invokes.ToArray())
            {
                if (i.owner.m_Destroyed) { s_Invokes.Remove(i); continue; }
                if (Time.time < i.at || !s_Invokes.Contains(i)) continue;
                if (i.repeat > 0f) i.at += i.repeat; else s_Invokes.Remove(i);
                Messages.Call(i.owner, i.name, null, false);
            }
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
            => s_Invokes.RemoveAll(i => i.owner == (object)owner && (name == null || i.name == name));

        internal static void Clear() { s_Coroutines.Clear(); s_Invokes.Clear(); }
    }

    // Resolves a type name (full or simple) across the loaded assemblies.
    internal static class TypeFinder
    {
        static readonly Dictionary<string, Type> s_Cache = new Dictionary<string, Type>();

        internal static Type Find(string name)
        {
            if (s_Cache.TryGetValue(name, out Type found)) return found;
            Type simple = null;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types)
                {
                    if (t.FullName == name) return s_Cache[name] = t;
                    if (t.Name == name && (simple == null || (!typeof(Component).IsAssignableFrom(simple) && typeof(Component).IsAssignableFrom(t))))
                        simple = t;
                }
            }
            if (simple != null) s_Cache[name] = simple;
            return simple;
        }
    }
}
