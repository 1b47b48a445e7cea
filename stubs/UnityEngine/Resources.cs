// Stand-in for Unity's Resources and TextAsset: assets are read from the folder Engine.ResourcesRoot.
// Text files become TextAssets, ".prefab" files (plain JSON, see PrefabReader) become prefab GameObjects, and art
// that is missing comes back as a blank placeholder of the asked type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text
        {
            get
            {
                bool bom = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF;
                return bom ? Encoding.UTF8.GetString(m_Bytes, 3, m_Bytes.Length - 3) : Encoding.UTF8.GetString(m_Bytes);
            }
        }
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static readonly string[] s_TextExt = { ".txt", ".json", ".csv", ".bytes", ".xml", ".html", ".htm", ".yaml", ".fnt" };
        static readonly string[] s_TextureExt = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp", ".gif", ".exr", ".tif" };
        static readonly string[] s_AudioExt = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };

        internal static void ClearCache() => s_Cache.Clear();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance) => LoadFrom(Engine.ResourcesRoot, path, systemTypeInstance);

        internal static Object LoadFrom(string root, string path, Type systemTypeInstance)
        {
            path = path.Replace('\\', '/').TrimStart('/');
            string file = FindFile(root, path, systemTypeInstance);
            Object asset = file == null ? null : Cached(file, () => ReadFile(file, path, systemTypeInstance));
            if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
            // A prefab asked for as one of its components.
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
            // Unlike Unity, which gives null when no asset matches, this stub gives a blank
            // placeholder for texture, material, audio, mesh, animation clip and controller types,
            // or Shader.Find(path) for shaders, and caches it under the type name and path.
            return Cached(systemTypeInstance.FullName + ":" + path, () => Placeholder(path, systemTypeInstance));
        }

        static Object Cached(string key, Func<Object> load)
        {
            if (s_Cache.TryGetValue(key, out Object o) && o) return o;
            o = load();
            if (o != null) s_Cache[key] = o;
            return o;
        }

        static Object ReadFile(string file, string path, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            Object asset;
            if (ext == ".prefab") asset = PrefabReader.Read(file);
            else if (ext == ".controller") asset = RuntimeAnimatorController.Read(file);
            else if (s_TextExt.Contains(ext)) asset = new TextAsset(File.ReadAllBytes(file));
            else if (s_TextureExt.Contains(ext))
            {
                Vector2 size = Texture2D.ImageSize(File.ReadAllBytes(file));
                asset = new Texture2D((int)size.x, (int)size.y);
            }
            else if (s_AudioExt.Contains(ext)) asset = new AudioClip();
            else asset = Placeholder(path, type) ?? new TextAsset(File.ReadAllBytes(file));
            if (asset != null) asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }

        // The file for a path given with or without extension; the asked type decides between same-named files.
        static string FindFile(string root, string path, Type type)
        {
            string full = Path.Combine(root, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string fileName = Path.GetFileName(full);
            string[] files = Directory.GetFiles(dir)
                .Where(f => Path.GetFileName(f) == fileName || Path.GetFileNameWithoutExtension(f) == fileName)
                .Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal).ToArray();
            if (files.Length <= 1) return files.FirstOrDefault();
            string exact = files.FirstOrDefault(f => Path.GetFileName(f) == fileName);
            if (exact != null) return exact;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return files.FirstOrDefault(f => f.EndsWith(".prefab")) ?? files[0];
            if (type == typeof(TextAsset)) return files.FirstOrDefault(f => s_TextExt.Contains(Path.GetExtension(f).ToLowerInvariant())) ?? files[0];
            if (typeof(Texture).IsAssignableFrom(type)) return files.FirstOrDefault(f => s_TextureExt.Contains(Path.GetExtension(f).ToLowerInvariant())) ?? files[0];
            return files.FirstOrDefault(f => f.EndsWith(".prefab")) ?? files[0];
        }

        // Missing art is a blank placeholder named after the path; missing prefabs and texts are null.
        static Object Placeholder(string path, Type type)
        {
            Object o;
            if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(2, 2);
            else if (type == typeof(Material)) o = new Material(Shader.Find("Standard"));
            else if (type == typeof(AudioClip)) o = new AudioClip();
            else if (type == typeof(Mesh)) o = new Mesh();
            else if (type == typeof(AnimationClip)) o = new AnimationClip();
            else if (type == typeof(Shader)) return Shader.Find(path);
            else if (type == typeof(RuntimeAnimatorController)) o = new RuntimeAnimatorController();
            else return null;
            o.name = Path.GetFileNameWithoutExtension(path);
            return o;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Engine.ResourcesRoot, path);
            if (!Directory.Exists(dir))
            {
                Object one = Load(path, systemTypeInstance);
                return one != null ? new[] { one } : new Object[0];
            }
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta"))
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Path.GetRelativePath(Engine.ResourcesRoot, f).Replace('\\', '/'))
                .Select(rel => Load(rel.Substring(0, rel.Length - Path.GetExtension(rel).Length), systemTypeInstance))
                .Where(o => o != null && systemTypeInstance.IsInstanceOfType(o)).Distinct().ToArray();
        }

        /// <summary>
        /// Unlike Unity, this unloads nothing: s_Cache keeps every loaded asset, and the operation
        /// is marked done at once.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { m_Done = true };
    }
}
