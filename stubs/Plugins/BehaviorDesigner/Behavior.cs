// Stand-in for Behavior Designer's runtime: tree components (Behavior/BehaviorTree) ticked by the BehaviorManager, shared
// variables and the global variable table. A tree is given as RootTask, or read from the JSON text asset treeAsset:
//   {"type":"Sequence","children":[{"type":"IsAI"},{"type":"MakeMove","someField":1}]}
// ("type" names a Task class; other keys set the task's public fields; empty shared-variable fields get their own variable).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public abstract class SharedVariable : ScriptableObject
    {
        public abstract object GetValue();
        public abstract void SetValue(object value);
    }

    public abstract class SharedVariable<T> : SharedVariable
    {
        public T Value { get; set; }

        public override object GetValue() => Value;
        public override void SetValue(object value) => Value = value is T t ? t : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
    }

    public class SharedInt : SharedVariable<int> { }

    public class SharedFloat : SharedVariable<float> { }

    public class GlobalVariables : ScriptableObject
    {
        static GlobalVariables s_Instance;
        readonly Dictionary<string, SharedVariable> m_Variables = new Dictionary<string, SharedVariable>();

        /// <summary>
        /// Every run starts with an empty table, because nothing is loaded from a saved asset,
        /// unlike Behavior Designer, whose Instance loads the global variables asset from
        /// Resources. A variable must be stored with SetVariable before GetVariable returns
        /// anything but null.
        /// </summary>
        public static GlobalVariables Instance => s_Instance ??= CreateInstance<GlobalVariables>();

        public SharedVariable GetVariable(string name)
        {
            SharedVariable v;
            return m_Variables.TryGetValue(name, out v) ? v : null;
        }

        public void SetVariable(string name, SharedVariable value) => m_Variables[name] = value;
    }

    public abstract class Behavior : MonoBehaviour
    {
        public TextAsset treeAsset;
        public bool startWhenEnabled = true;
        public bool restartWhenComplete;
        Task m_Root;
        bool m_Active, m_Started;

        public Task RootTask
        {
            get => m_Root;
            set { DisableBehavior(); m_Root = value; }
        }

        public void EnableBehavior()
        {
            if (m_Root == null && treeAsset != null) m_Root = TreeReader.Read(treeAsset.text);
            if (m_Root == null)
            {
                Debug.LogError("Behavior " + name + " has no tree");
                return;
            }
            m_Root.SetOwner(this);
            m_Active = true;
            BehaviorManager.Current.Add(this);
        }

        public void DisableBehavior()
        {
            if (!m_Active) return;
            m_Active = false;
            m_Root.Abort();
            if (BehaviorManager.instance != null) BehaviorManager.instance.Remove(this);
        }

        void Start()
        {
            m_Started = true;
            if (startWhenEnabled) EnableBehavior();
        }

        void OnEnable()
        {
            if (m_Started && startWhenEnabled) EnableBehavior();
        }

        void OnDisable() => DisableBehavior();

        internal void Tick()
        {
            if (!m_Active) return;
            if (m_Root.Run() == TaskStatus.Running || restartWhenComplete) return;
            DisableBehavior();
        }
    }

    public class BehaviorTree : Behavior { }

    public class BehaviorManager : MonoBehaviour
    {
        public enum UpdateIntervalType { EveryFrame, SpecifySeconds, Manual }

        public static BehaviorManager instance;

        public UpdateIntervalType UpdateInterval = UpdateIntervalType.EveryFrame;
        public float UpdateIntervalSeconds;
        readonly List<Behavior> m_Trees = new List<Behavior>();
        float m_LastTick;

        internal static BehaviorManager Current
        {
            get
            {
                if (instance == null) instance = new GameObject("Behavior Manager").AddComponent<BehaviorManager>();
                return instance;
            }
        }

        internal void Add(Behavior b)
        {
            if (!m_Trees.Contains(b)) m_Trees.Add(b);
        }

        internal void Remove(Behavior b) => m_Trees.Remove(b);

        void Awake() => instance = this;

        void OnDestroy()
        {
            if (instance == this) instance = null;
        }

        void Update()
        {
            if (UpdateInterval == UpdateIntervalType.Manual) return;
            if (UpdateInterval == UpdateIntervalType.SpecifySeconds && Time.time - m_LastTick < UpdateIntervalSeconds) return;
            m_LastTick = Time.time;
            Tick();
        }

        /// <summary>Runs every enabled tree once.</summary>
        public void Tick()
        {
            foreach (Behavior b in m_Trees.ToArray())
                if (b != null) b.Tick();
        }
    }

    static class TreeReader
    {
        internal static Task Read(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json)) return Read(doc.RootElement);
        }

        static Task Read(JsonElement e)
        {
            string typeName = e.GetProperty("type").GetString();
            Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types)
                .FirstOrDefault(t => (t.Name == typeName || t.FullName == typeName) && typeof(Task).IsAssignableFrom(t) && !t.IsAbstract);
            if (type == null) throw new ArgumentException("behavior tree: no task class " + typeName);
            var task = (Task)Activator.CreateInstance(type);
            foreach (JsonProperty p in e.EnumerateObject())
            {
                if (p.Name == "type") continue;
                if (p.Name == "children")
                {
                    foreach (JsonElement c in p.Value.EnumerateArray()) ((Composite)task).Children.Add(Read(c));
                    continue;
                }
                FieldInfo f = type.GetField(p.Name);
                if (f == null) throw new ArgumentException("behavior tree: " + typeName + " has no field " + p.Name);
                object v = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString()
                    : p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetDouble() : (object)p.Value.GetBoolean();
                if (typeof(SharedVariable).IsAssignableFrom(f.FieldType))
                {
                    var sv = (SharedVariable)ScriptableObject.CreateInstance(f.FieldType);
                    sv.SetValue(v);
                    f.SetValue(task, sv);
                }
                else f.SetValue(task, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, v.ToString()) : Convert.ChangeType(v, f.FieldType, CultureInfo.InvariantCulture));
            }
            foreach (FieldInfo f in type.GetFields())
                if (typeof(SharedVariable).IsAssignableFrom(f.FieldType) && f.GetValue(task) == null)
                    f.SetValue(task, ScriptableObject.CreateInstance(f.FieldType));
            return task;
        }

        static IEnumerable<Type> Types(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }
    }
}
