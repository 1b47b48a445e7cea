// Stand-in for Unity's Instantiate: deep-copies a GameObject hierarchy and every component's serialisable fields
// (public or [SerializeField], not static / readonly / [NonSerialized]), remapping references inside the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
    /// <summary>
    /// Copies in two passes: CloneTree first builds every object and a blank component for each
    /// live one, filling a reference-keyed map from original to copy, and only then are fields
    /// copied, so any reference into the tree can be redirected to its copy.
    /// </summary>
    internal static class Cloner
    {
        static readonly object Skip = new object();
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object asset = original.CloneAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            World.s_OffSceneDepth++;
            GameObject clone;
            try { clone = CloneTree(src.transform, map); }
            finally { World.s_OffSceneDepth--; }
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, 0);
            clone.name = src.name + "(Clone)";
            Transform t = clone.transform;
            if (src.transform.m_Parent != null && parent == null)
            {
                t.localPosition = src.transform.position;
                t.localRotation = src.transform.rotation;
            }
            if (parent != null) t.SetParent(parent, worldSpace && !pos.HasValue);
            if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
            World.EnterScene(clone);
            return original is Component ? (Object)map[original] : clone;
        }

        static GameObject CloneTree(Transform src, Dictionary<object, object> map)
        {
            GameObject sg = src.gameObject;
            var go = new GameObject(sg.name) { layer = sg.layer, tag = sg.tag, isStatic = sg.isStatic, hideFlags = sg.hideFlags };
            go.m_ActiveSelf = sg.m_ActiveSelf;
            map[sg] = go;
            map[src] = go.transform;
            go.transform.localPosition = src.localPosition;
            go.transform.localRotation = src.localRotation;
            go.transform.localScale = src.localScale;
            foreach (Component c in sg.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.m_GameObject = go;
                go.m_Components.Add(cc);
                if (c is Behaviour b) ((Behaviour)cc).enabled = b.enabled;
                map[c] = cc;
            }
            foreach (Transform child in src.m_Children)
            {
                if (child.m_Destroyed) continue;
                Transform ct = CloneTree(child, map).transform;
                ct.m_Parent = go.transform;
                go.transform.m_Children.Add(ct);
            }
            return go;
        }

        // The engine's own components keep all their state in (private) fields, as Unity serialises them.
        static bool IsSerialized(FieldInfo f)
            => !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
               && (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || f.DeclaringType.Assembly == typeof(Object).Assembly);

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                 && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (!IsSerialized(f)) continue;
                    object v = CloneValue(f.GetValue(src), f.FieldType, map, depth);
                    if (v != Skip) f.SetValue(dst, v);
                }
        }

        static object CloneValue(object v, Type type, Dictionary<object, object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
                return v != null && map.TryGetValue(v, out object m) ? m : v;
            // A struct is copied as a whole, so Object references and lists inside it still point
            // at the original's, while Unity remaps and duplicates those inside serialisable
            // structs too.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType) return v;
            if (v == null || depth > 7) return Skip;
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                Type et = type.GetElementType();
                var a = (Array)v;
                var r = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CloneValue(a.GetValue(i), et, map, depth + 1);
                    if (e != Skip) r.SetValue(e, i);
                }
                return r;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = type.GetGenericArguments()[0];
                var r = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)v)
                {
                    object e = CloneValue(item, et, map, depth + 1);
                    r.Add(e == Skip ? null : e);
                }
                return r;
            }
            // The copy keeps the value's runtime class, while Unity without [SerializeReference]
            // rebuilds such a field as its declared type.
            if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Delegate).IsAssignableFrom(type) && !typeof(IDictionary).IsAssignableFrom(type))
            {
                Type rt = v.GetType();
                bool hasCtor = rt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
                object r = hasCtor ? Activator.CreateInstance(rt, true) : RuntimeHelpers.GetUninitializedObject(rt);
                CopyFields(v, r, map, depth + 1);
                return r;
            }
            return Skip;
        }
    }
}
