// Stand-in for Unity's prefab assets: builds an off-scene GameObject hierarchy from the plain JSON form
//   {"name":..,"active":..,"layer":..,"tag":..,"position":[x,y,z],"euler":[x,y,z],"scale":[x,y,z],
//    "components":[{"type":"Name","enabled":true,"fields":{..}}],"children":[..]}
// Field values: numbers, strings, bools, enums (name or number), vectors/colours as arrays, arrays/lists, nested objects,
// {"ref":"child/path","component":"Type"} (path from the prefab root, "" = root) and {"resource":"path"}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine.StandIn
{
    internal static class PrefabReader
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject Read(string file)
        {
            var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options);
            var pending = new List<KeyValuePair<object, JsonElement>>();
            World.s_OffSceneDepth++;
            try
            {
                GameObject root = Build(doc.RootElement, null, pending, file);
                foreach (var p in pending) SetFields(p.Key, p.Value, root, file);
                return root;
            }
            finally { World.s_OffSceneDepth--; }
        }

        static GameObject Build(JsonElement e, Transform parent, List<KeyValuePair<object, JsonElement>> pending, string file)
        {
            var go = new GameObject(e.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject");
            if (e.TryGetProperty("active", out JsonElement a)) go.m_ActiveSelf = a.GetBoolean();
            if (e.TryGetProperty("layer", out JsonElement l)) go.layer = l.GetInt32();
            if (e.TryGetProperty("tag", out JsonElement t)) go.tag = t.GetString();
            Transform tr = go.transform;
            if (parent != null) { tr.m_Parent = parent; parent.m_Children.Add(tr); }
            if (e.TryGetProperty("position", out JsonElement p)) tr.localPosition = (Vector3)Convert(p, typeof(Vector3), null, file);
            if (e.TryGetProperty("euler", out JsonElement r)) tr.localEulerAngles = (Vector3)Convert(r, typeof(Vector3), null, file);
            if (e.TryGetProperty("scale", out JsonElement s)) tr.localScale = (Vector3)Convert(s, typeof(Vector3), null, file);
            var listed = new HashSet<Component>();
            if (e.TryGetProperty("components", out JsonElement comps))
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    string typeName = c.GetProperty("type").GetString();
                    Type type = TypeFinder.Find(typeName);
                    if (type == null || !typeof(Component).IsAssignableFrom(type))
                    {
                        Debug.LogWarning(file + ": unknown component type " + typeName);
                        continue;
                    }
                    // A component added earlier for a [RequireComponent] is taken instead of a second one.
                    Component comp = go.m_Components.FirstOrDefault(x => x.GetType() == type && !listed.Contains(x)) ?? go.AddComponent(type);
                    listed.Add(comp);
                    if (c.TryGetProperty("enabled", out JsonElement en) && comp is Behaviour b) b.enabled = en.GetBoolean();
                    if (c.TryGetProperty("fields", out JsonElement f)) pending.Add(new KeyValuePair<object, JsonElement>(comp, f));
                }
            if (e.TryGetProperty("children", out JsonElement kids))
                foreach (JsonElement k in kids.EnumerateArray()) Build(k, tr, pending, file);
            return go;
        }

        static void SetFields(object target, JsonElement fields, GameObject root, string file)
        {
            foreach (JsonProperty prop in fields.EnumerateObject())
            {
                MemberInfo m = FindMember(target.GetType(), prop.Name);
                if (m == null) { Debug.LogWarning(file + ": " + target.GetType().Name + " has no field " + prop.Name); continue; }
                try
                {
                    if (m is FieldInfo fi) fi.SetValue(target, Convert(prop.Value, fi.FieldType, root, file));
                    else ((PropertyInfo)m).SetValue(target, Convert(prop.Value, ((PropertyInfo)m).PropertyType, root, file));
                }
                catch (Exception ex)
                {
                    Debug.LogWarning(file + ": cannot set " + target.GetType().Name + "." + prop.Name + ": " + (ex.InnerException ?? ex).Message);
                }
            }
        }

        static MemberInfo FindMember(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Members);
                // This sets any instance field that is not readonly, private ones included, and
                // any writable property, searching base classes. Unity's serializer fills only
                // public or [SerializeField] fields and never properties.
                if (f != null && !f.IsStatic && !f.IsInitOnly) return f;
                PropertyInfo p = t.GetProperty(name, Members);
                if (p != null && p.CanWrite) return p;
            }
            return null;
        }

        static float[] Floats(JsonElement e) => e.EnumerateArray().Select(x => x.GetSingle()).ToArray();

        static object Convert(JsonElement v, Type t, GameObject root, string file)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            switch (v.ValueKind)
            {
                case JsonValueKind.Null:
                    // A JSON null leaves a reference-type field null. Unity's serializer instead
                    // gives a field of a plain serializable class a new instance, never null.
                    return t.IsValueType ? Activator.CreateInstance(t) : null;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return v.GetBoolean();
                case JsonValueKind.String:
                    if (t.IsEnum) return Enum.Parse(t, v.GetString(), true);
                    if (t == typeof(string) || t == typeof(object)) return v.GetString();
                    return System.Convert.ChangeType(v.GetString(), t, CultureInfo.InvariantCulture);
                case JsonValueKind.Number:
                    if (t.IsEnum) return Enum.ToObject(t, v.GetInt64());
                    if (t == typeof(LayerMask)) return (LayerMask)v.GetInt32();
                    if (t == typeof(long) || t == typeof(int) || t == typeof(short) || t == typeof(byte) || t == typeof(uint) || t == typeof(ulong))
                        return System.Convert.ChangeType(v.GetInt64(), t, CultureInfo.InvariantCulture);
                    return System.Convert.ChangeType(v.GetDouble(), t == typeof(object) ? typeof(double) : t, CultureInfo.InvariantCulture);
                case JsonValueKind.Array:
                    return ConvertArray(v, t, root, file);
                default:
                    if (v.TryGetProperty("ref", out JsonElement r)) return Reference(r.GetString(), v, t, root, file);
                    if (v.TryGetProperty("resource", out JsonElement res))
                        return Resources.Load(res.GetString(), typeof(Object).IsAssignableFrom(t) ? t : typeof(Object));
                    object o = t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true);
                    SetFields(o, v, root, file);
                    return o;
            }
        }

        static object ConvertArray(JsonElement v, Type t, GameObject root, string file)
        {
            if (t == typeof(Vector2)) { float[] f = Floats(v); return new Vector2(f[0], f[1]); }
            if (t == typeof(Vector3)) { float[] f = Floats(v); return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0f); }
            if (t == typeof(Vector4)) { float[] f = Floats(v); return new Vector4(f[0], f[1], f[2], f.Length > 3 ? f[3] : 0f); }
            if (t == typeof(Quaternion)) { float[] f = Floats(v); return f.Length == 3 ? Quaternion.Euler(f[0], f[1], f[2]) : new Quaternion(f[0], f[1], f[2], f[3]); }
            if (t == typeof(Color)) { float[] f = Floats(v); return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1f); }
            if (t == typeof(Color32)) { float[] f = Floats(v); return new Color32((byte)f[0], (byte)f[1], (byte)f[2], f.Length > 3 ? (byte)f[3] : (byte)255); }
            if (t == typeof(Rect)) { float[] f = Floats(v); return new Rect(f[0], f[1], f[2], f[3]); }
            if (t == typeof(Bounds)) { float[] f = Floats(v); return new Bounds(new Vector3(f[0], f[1], f[2]), new Vector3(f[3], f[4], f[5])); }
            Type et = t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : typeof(object);
            object[] items = v.EnumerateArray().Select(x => Convert(x, et, root, file)).ToArray();
            if (t.IsArray)
            {
                Array arr = Array.CreateInstance(et, items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                return arr;
            }
            var list = (IList)Activator.CreateInstance(t);
            foreach (object o in items) list.Add(o);
            return list;
        }

        static object Reference(string path, JsonElement v, Type t, GameObject root, string file)
        {
            Transform target = path.Length == 0 ? root.transform : root.transform.Find(path);
            if (target == null) { Debug.LogWarning(file + ": no object at " + path); return null; }
            GameObject go = target.gameObject;
            if (v.TryGetProperty("component", out JsonElement c)) return go.GetComponent(TypeFinder.Find(c.GetString()));
            if (t.IsInstanceOfType(go)) return go;
            // With no "component" named, the first component that fits the field's type is taken,
            // so only the first of two such components on one object can be referenced. A
            // serialized reference in Unity names one exact component.
            return go.m_Components.FirstOrDefault(t.IsInstanceOfType);
        }
    }
}
