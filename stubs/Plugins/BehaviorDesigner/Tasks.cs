// Stand-in for Behavior Designer's task model: a task gets OnAwake once, OnStart when it is entered, OnUpdate on each
// tick while it runs and OnEnd when it leaves; Sequence and Selector run their children in order.
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Inactive, Failure, Success, Running }

    public abstract class Task
    {
        internal bool m_Awoken, m_Running;

        /// <summary>The tree component running this task.</summary>
        public Behavior Owner { get; internal set; }
        public Transform transform => Owner.transform;
        public T GetComponent<T>() => Owner.GetComponent<T>();

        public virtual void OnAwake() { }
        public virtual void OnStart() { }
        public virtual TaskStatus OnUpdate() => TaskStatus.Success;
        public virtual void OnEnd() { }

        internal TaskStatus Run()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                OnAwake();
            }
            if (!m_Running)
            {
                m_Running = true;
                Enter();
                OnStart();
            }
            TaskStatus s = Step();
            if (s != TaskStatus.Running)
            {
                m_Running = false;
                OnEnd();
            }
            return s;
        }

        internal virtual void Enter() { }
        internal virtual TaskStatus Step() => OnUpdate();

        // The tree was disabled while this task ran.
        internal virtual void Abort()
        {
            if (!m_Running) return;
            m_Running = false;
            OnEnd();
        }

        internal virtual void SetOwner(Behavior owner) => Owner = owner;
    }

    public abstract class Action : Task { }

    public abstract class Conditional : Task { }

    public abstract class Composite : Task
    {
        public List<Task> Children = new List<Task>();
        int m_Index;

        // The child result that moves on to the next child; it is also the result once every child ran.
        internal abstract TaskStatus Continue { get; }

        internal override void Enter() => m_Index = 0;

        internal override TaskStatus Step()
        {
            for (; m_Index < Children.Count; m_Index++)
            {
                TaskStatus s = Children[m_Index].Run();
                if (s == TaskStatus.Running || s != Continue) return s;
            }
            return Continue;
        }

        internal override void Abort()
        {
            if (m_Running && m_Index < Children.Count) Children[m_Index].Abort();
            base.Abort();
        }

        internal override void SetOwner(Behavior owner)
        {
            base.SetOwner(owner);
            foreach (Task c in Children) c.SetOwner(owner);
        }
    }

    /// <summary>Runs children until one fails.</summary>
    public class Sequence : Composite
    {
        internal override TaskStatus Continue => TaskStatus.Success;
    }

    /// <summary>Runs children until one succeeds.</summary>
    public class Selector : Composite
    {
        internal override TaskStatus Continue => TaskStatus.Failure;
    }
}
