// Stand-in for Unity's GameObject: a named, layered, tagged holder of components with an active flag.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Components sit in one list and destroyed ones are skipped on lookup. Scene queries read
    /// World's live objects, and activity combines the object's own flag, its parents' flags and
    /// whether it was created in the scene.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_InScene;
        internal bool m_DontDestroyOnLoad;
        Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            m_Name = name;
            m_InScene = World.CreatingInScene;
            m_Transform = (Transform)AddComponent(typeof(Transform));
            if (m_InScene) World.Register(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any integer is stored, while Unity only accepts layers 0 to 31 and reports an error
        /// otherwise.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted, whereas Unity throws when a tag is set that is not defined in
        /// the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool isStatic { get; set; }

        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_InScene && !m_Destroyed && ActiveInTree;

        // Active along the parent chain, ignoring whether the object is in the scene (prefabs).
        internal bool ActiveInTree
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.gameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool before = activeInHierarchy;
            m_ActiveSelf = value;
            if (before != activeInHierarchy) World.ActivationChanged(this, !before);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            if (type == typeof(Transform) && m_Transform != null) return m_Transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb && m_InScene) World.Register(mb);
            if (activeInHierarchy) World.Wake(c);
            return c;
        }

        internal IEnumerable<Component> Live => m_Components.Where(c => !c.m_Destroyed);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => Live.FirstOrDefault(c => type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => Live.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
        public Component GetComponentInChildren(Type type, bool includeInactive)
            => GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren(typeof(T), false).Cast<T>().ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            Collect(m_Transform, type, includeInactive, list);
            return list.ToArray();
        }

        static void Collect(Transform t, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !t.gameObject.ActiveInTree) return;
            list.AddRange(t.gameObject.Live.Where(type.IsInstanceOfType));
            foreach (Transform child in t.m_Children.ToArray()) Collect(child, type, includeInactive, list);
        }

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type) => GetComponentsInParent(type, false).FirstOrDefault();
        public Component[] GetComponentsInParent(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
                if (includeInactive || t.gameObject.ActiveInTree) list.AddRange(t.gameObject.Live.Where(type.IsInstanceOfType));
            return list.ToArray();
        }

        // Legacy shortcuts (Unity 4).
        public Collider collider => GetComponent<Collider>();

        // ---- messages ----

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            for (Transform t = m_Transform; t != null; t = t.m_Parent) any |= Messages.Send(t.gameObject, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = false;
            foreach (Transform t in m_Transform.GetComponentsInChildren<Transform>()) any |= Messages.Send(t.gameObject, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        // ---- scene queries ----

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in World.LiveObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.m_Transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.m_Parent;
                    ok = t != null && t.name == parts[i];
                }
                if (ok && (!name.StartsWith("/") || t.m_Parent == null)) return go;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// A tag that is not defined simply matches nothing here, unlike Unity, which throws for
        /// it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
            => World.LiveObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // The mesh gets only a name and bounds, while Unity's primitives come with full vertex
            // data.
            var mesh = new Mesh { name = type.ToString() };
            mesh.bounds = new Bounds(Vector3.zero, type == PrimitiveType.Plane ? new Vector3(10f, 0f, 10f)
                : type == PrimitiveType.Quad ? new Vector3(1f, 1f, 0f) : type == PrimitiveType.Capsule || type == PrimitiveType.Cylinder ? new Vector3(1f, 2f, 1f) : Vector3.one);
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            switch (type)
            {
                case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
                case PrimitiveType.Capsule: go.AddComponent<CapsuleCollider>(); break;
                case PrimitiveType.Cube: go.AddComponent<BoxCollider>(); break;
                // Cylinder lands here and gets a MeshCollider, whereas Unity gives a cylinder
                // primitive a CapsuleCollider; Plane and Quad match Unity.
                default: go.AddComponent<MeshCollider>().sharedMesh = mesh; break;
            }
            return go;
        }

        internal override void DestroyNow() => World.DestroyGameObject(this);
    }
}
