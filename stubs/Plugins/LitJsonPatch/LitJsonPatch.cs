// Stand-in for the game's patched LitJson: the members it added on top of the LitJson package. [JsonIgnore] is honoured
// by JsonMapper.ToJson: when an assembly loads, each type with a public member carrying the attribute gets an exporter
// that writes what LitJson would write (public properties, then public fields) minus the ignored members. Unity's
// Vector2/3/4 are written as their components.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using LitJson;

namespace LitJson
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class JsonIgnoreAttribute : Attribute
    {
        static readonly MethodInfo s_Register = typeof(JsonIgnoreAttribute).GetMethod(nameof(RegisterExporter), BindingFlags.NonPublic | BindingFlags.Static);

#pragma warning disable CA2255 // set up when the assembly loads, so the game never has to call it
        [ModuleInitializer]
        internal static void HonourInLoadedAssemblies()
        {
            AppDomain.CurrentDomain.AssemblyLoad += (s, e) => Register(e.LoadedAssembly);
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) Register(a);
        }

        static void Register(Assembly a)
        {
            if (a.IsDynamic || !a.GetReferencedAssemblies().Any(r => r.Name == typeof(JsonIgnoreAttribute).Assembly.GetName().Name)) return;
            Type[] types;
            try { types = a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            foreach (Type t in types)
            {
                if (!t.IsAbstract && !t.ContainsGenericParameters && t.GetProperties().Cast<MemberInfo>().Concat(t.GetFields()).Any(Ignored))
                    s_Register.MakeGenericMethod(t).Invoke(null, new object[] { Written(t) });
            }
        }

        // What LitJson writes for an object, in its order, without the ignored members.
        static MemberInfo[] Written(Type t)
            => t.GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0).Cast<MemberInfo>().Concat(t.GetFields())
                .Where(m => !Ignored(m)).ToArray();

        static bool Ignored(MemberInfo m) => m.IsDefined(typeof(JsonIgnoreAttribute), true);

        static void RegisterExporter<T>(MemberInfo[] members)
        {
            JsonMapper.RegisterExporter<T>((obj, writer) =>
            {
                writer.WriteObjectStart();
                foreach (MemberInfo m in members)
                {
                    writer.WritePropertyName(m.Name);
                    JsonMapper.ToJson(m is FieldInfo f ? f.GetValue(obj) : ((PropertyInfo)m).GetValue(obj), writer);
                }
                writer.WriteObjectEnd();
            });
        }
    }
}

namespace LitJson
{
    /// <summary>The patched LitJson wrote Unity's vectors as their components, {"x":..,"y":..[,"z":..[,"w":..]]}.</summary>
    static class VectorExporters
    {
        [ModuleInitializer]
        internal static void Register()
        {
            JsonMapper.RegisterExporter<UnityEngine.Vector2>((v, w) => Write(w, v.x, v.y));
            JsonMapper.RegisterExporter<UnityEngine.Vector3>((v, w) => Write(w, v.x, v.y, v.z));
            JsonMapper.RegisterExporter<UnityEngine.Vector4>((v, w) => Write(w, v.x, v.y, v.z, v.w));
        }

        static void Write(JsonWriter writer, params float[] components)
        {
            writer.WriteObjectStart();
            for (int i = 0; i < components.Length; i++)
            {
                writer.WritePropertyName("xyzw"[i].ToString());
                writer.Write((decimal)components[i]);
            }
            writer.WriteObjectEnd();
        }
    }
}

namespace LitJson.Extensions
{
    public static class JsonWriterExtensions
    {
        public static void WriteProperty(this JsonWriter writer, string name, long value)
        {
            writer.WritePropertyName(name);
            writer.Write(value);
        }
    }
}

/// <summary>The patched JsonData members (global, as the game calls them from files with and without `using LitJson`).</summary>
public static class JsonDataExtensions
{
    public static bool Contains(this JsonData data, string key) => data.ContainsKey(key);

    /// <summary>The key/value pairs of a JSON object, in order.</summary>
    public static IEnumerable<KeyValuePair<string, JsonData>> GetObject(this JsonData data)
        => data.Keys.Select(k => new KeyValuePair<string, JsonData>(k, data[k])).ToList();

    /// <summary>Like ToJson, but characters beyond ASCII are written as they are instead of as \u escapes.</summary>
    public static string ToJsonRaw(this JsonData data)
        => Regex.Replace(data.ToJson(), @"(?<!\\)((?:\\\\)*)\\u([0-9A-Fa-f]{4})", m =>
        {
            int c = Convert.ToInt32(m.Groups[2].Value, 16);
            return c < 0x80 || (c >= 0xD800 && c < 0xE000) ? m.Value : m.Groups[1].Value + (char)c;
        });
}
