// Stand-in for Unity's Component, Behaviour and MonoBehaviour: components attached to a GameObject, with the
// script life cycle (driven by UnityEngine.StandIn.Engine), coroutines, Invoke and messages.
using System;
using System.Collections;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Most calls are forwarded to the owning GameObject, Behaviour.enabled has World refresh a
    /// MonoBehaviour's life cycle, and coroutines and Invoke are handed to the Scheduler.
    /// </summary>
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;

        public override string name
        {
            get => m_GameObject != null ? m_GameObject.name : m_Name;
            set { if (m_GameObject != null) m_GameObject.name = value; else m_Name = value; }
        }

        /// <summary>
        /// Any string is compared here, while Unity reports an error for a tag that is not defined
        /// in the project.
        /// </summary>
        public bool CompareTag(string t) => m_GameObject.tag == t;

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();

        public void SendMessage(string methodName, object value, SendMessageOptions options) => m_GameObject.SendMessage(methodName, value, options);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => m_GameObject.SendMessageUpwards(methodName, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => m_GameObject.BroadcastMessage(methodName, parameter, options);

        // Legacy shortcuts (Unity 4).
        public Renderer renderer => GetComponent<Renderer>();
        public Collider collider => GetComponent<Collider>();
        public Light light => GetComponent<Light>();

        internal override void DestroyNow() => World.DestroyComponent(this);
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb) World.Refresh(mb);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started, m_OnEnabled;

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Scheduler.Start(this, routine);
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var e = Messages.Call(this, methodName, value, true) as IEnumerator;
            if (e == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            Coroutine c = StartCoroutine(e);
            if (c != null) c.m_MethodName = methodName;
            return c;
        }

        public void StopCoroutine(string methodName) => Scheduler.Stop(this, c => c.m_MethodName == methodName);
        public void StopAllCoroutines() => Scheduler.Stop(this, c => true);

        // ---- invoke ----

        public void Invoke(string methodName, float time) => Scheduler.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Scheduler.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName) => Scheduler.CancelInvoke(this, methodName);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal object m_Wait;
        internal float m_ResumeAt;
        internal int m_StepFrame;
        internal bool m_Done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;
        public bool isDone => m_Done;
    }

    public abstract class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Messages.Call(so, "Awake", null, false);
            Messages.Call(so, "OnEnable", null, false);
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }
}
