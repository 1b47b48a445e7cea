// Stand-in for Unity's rendering types (Renderer family, Material, Shader, Texture, Texture2D, Mesh, Light, Projector,
// LineRenderer, Gizmos, GUI, LayerMask): plain state holders, nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Shared = new Material[0];
        [NonSerialized] bool m_Instanced;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get => m_Shared.Length > 0 ? m_Shared[0] : null;
            set { m_Shared = new[] { value }; m_Instanced = false; }
        }
        public Material[] sharedMaterials
        {
            get => (Material[])m_Shared.Clone();
            set { m_Shared = (Material[])value.Clone(); m_Instanced = false; }
        }

        // The first access gives this renderer its own copies, as Unity does.
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set => sharedMaterial = value;
        }
        public Material[] materials
        {
            get { Instance(); return sharedMaterials; }
            set => sharedMaterials = value;
        }

        void Instance()
        {
            if (m_Instanced) return;
            m_Shared = m_Shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
            m_Instanced = true;
        }

        public Bounds bounds
        {
            get
            {
                MeshFilter mf = GetComponent<MeshFilter>();
                Mesh mesh = mf != null ? mf.sharedMesh : (this as SkinnedMeshRenderer)?.sharedMesh;
                return mesh != null ? Physics.WorldBounds(transform, mesh.bounds) : new Bounds(transform.position, Vector3.zero);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];

        // A line added by script starts with the engine's default line material, as Unity gives it.
        public LineRenderer() { sharedMaterial = new Material((Shader)null) { name = "Default-Line" }; }

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public int positionCount
        {
            get => m_Positions.Length;
            set => Array.Resize(ref m_Positions, value);
        }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetVertexCount(int count) => positionCount = count;
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        [NonSerialized] bool m_Owned;

        public Mesh sharedMesh { get => m_Mesh; set { m_Mesh = value; m_Owned = false; } }

        // The first access gives this filter its own copy, as Unity does.
        public Mesh mesh
        {
            get
            {
                if (!m_Owned) { m_Mesh = m_Mesh == null ? new Mesh() : (Mesh)Instantiate(m_Mesh); m_Owned = true; }
                return m_Mesh;
            }
            set => sharedMesh = value;
        }
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        int[][] m_SubMeshes = { new int[0] };

        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set => m_Vertices = (Vector3[])value.Clone(); }
        public int vertexCount => m_Vertices.Length;
        /// <summary>
        /// normals, uv and colors accept arrays of any length here, while Unity rejects an array
        /// whose length differs from the vertex count.
        /// </summary>
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Bounds bounds { get; set; }
        public int[] triangles
        {
            get => m_SubMeshes.SelectMany(t => t).ToArray();
            // Unlike Unity, assigning triangles here neither recalculates bounds nor checks that
            // each index names an existing vertex, so bounds keeps whatever was last set and a bad
            // index only fails later, for example with an IndexOutOfRangeException in
            // RecalculateNormals.
            set { m_SubMeshes = new[] { (int[])value.Clone() }; }
        }

        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            int[] t = triangles;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 f = Vector3.Cross(m_Vertices[t[i + 1]] - m_Vertices[t[i]], m_Vertices[t[i + 2]] - m_Vertices[t[i]]);
                n[t[i]] += f; n[t[i + 1]] += f; n[t[i + 2]] += f;
            }
            normals = n.Select(v => v.normalized).ToArray();
        }

        internal override Object CloneAsset()
        {
            var m = (Mesh)base.CloneAsset();
            m.m_SubMeshes = m_SubMeshes.Select(t => (int[])t?.Clone()).ToArray();
            return m;
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        internal static readonly Dictionary<string, object> s_Globals = new Dictionary<string, object>();

        public static Shader Find(string name)
        {
            // Any name gives a shader here, created on the first request and cached by name, so a
            // null check after Find never fires; Unity's Shader.Find returns null for a shader it
            // cannot find.
            if (!s_Shaders.TryGetValue(name, out Shader s)) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }

        /// <summary>
        /// Empty here. In Unity this call warms up the loaded shaders.
        /// </summary>
        public static void WarmupAllShaders() { }
        public static void SetGlobalFloat(string name, float value) => s_Globals[name] = value;
        public static void SetGlobalVector(string name, Vector4 value) => s_Globals[name] = value;
    }

    public class Material : Object
    {
        Dictionary<string, object> m_Props = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            m_Props = new Dictionary<string, object>(source.m_Props);
            name = source.name;
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        T Get<T>(string key, T fallback) => m_Props.TryGetValue(key, out object v) && v is T t ? t : fallback;

        public void SetColor(string name, Color value) => m_Props[name] = value;
        public Color GetColor(string name) => Get(name, Color.white);
        public void SetFloat(string name, float value) => m_Props[name] = value;
        public float GetFloat(string name) => Get(name, 0f);
        public void SetInt(string name, int value) => m_Props[name] = (float)value;
        public void SetTexture(string name, Texture value) => m_Props[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name, null);

        internal override Object CloneAsset() => new Material(this);
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14 }

    public class Texture : Object
    {
        internal int m_Width = 2, m_Height = 2;

        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
    }

    public sealed class Texture2D : Texture
    {
        Color[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = width; m_Height = height; this.format = format;
            m_Pixels = new Color[width * height];
        }

        public TextureFormat format { get; private set; }

        /// <summary>
        /// Out-of-range coordinates always clamp to the edge here, whereas Unity clamps or repeats
        /// them according to the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => m_Pixels[Mathf.Clamp(y, 0, m_Height - 1) * m_Width + Mathf.Clamp(x, 0, m_Width - 1)];
        /// <summary>
        /// There is no filtering here: the single texel at the truncated coordinate is returned,
        /// while Unity blends the four nearest texels; for example u = 0.6 on a texture 2 wide
        /// reads texel 1 alone.
        /// </summary>
        public Color GetPixelBilinear(float u, float v) => GetPixel((int)(u * m_Width), (int)(v * m_Height));
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) m_Pixels[y * m_Width + x] = c; }
        public void SetPixels(Color[] colors) => Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length));
        public void SetPixels(int x, int y, int w, int h, Color[] colors)
        {
            for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) SetPixel(x + i, y + j, colors[j * w + i]);
        }
        /// <summary>
        /// Empty here because the pixels live only in the array; in Unity, Apply uploads the
        /// changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        // Nothing is rendered, so the screen reads back blank.
        public void ReadPixels(Rect source, int destX, int destY) => SetPixels(destX, destY, (int)source.width, (int)source.height, new Color[(int)source.width * (int)source.height]);

        // A real PNG of the pixels (RGBA, 8 bits). The stand-in has no JPEG codec, so EncodeToJPG gives the PNG too.
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = m_Height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < m_Width; x++)
                {
                    Color32 c = m_Pixels[y * m_Width + x];
                    raw.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4);
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
            Chunk(png, "IHDR", BigEndian(m_Width).Concat(BigEndian(m_Height)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        public byte[] EncodeToJPG() => EncodeToPNG();

        static byte[] BigEndian(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = System.Text.Encoding.ASCII.GetBytes(type);
            s.Write(BigEndian(data.Length), 0, 4);
            s.Write(head, 0, 4);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in head.Concat(data))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            s.Write(BigEndian((int)~crc), 0, 4);
        }

        // Width and height from a PNG or JPEG header; 2x2 for anything else.
        internal static Vector2 ImageSize(byte[] d)
        {
            if (d != null && d.Length >= 24 && d[0] == 0x89 && d[1] == 'P')
                return new Vector2(d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19], d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23]);
            for (int i = 2; d != null && i + 8 < d.Length && d[0] == 0xFF && d[1] == 0xD8; )
            {
                if (d[i] != 0xFF) break;
                byte marker = d[i + 1];
                if (marker >= 0xC0 && marker <= 0xC2) return new Vector2(d[i + 7] << 8 | d[i + 8], d[i + 5] << 8 | d[i + 6]);
                i += 2 + (d[i + 2] << 8 | d[i + 3]);
            }
            return new Vector2(2f, 2f);
        }

        internal override Object CloneAsset()
        {
            var t = new Texture2D(m_Width, m_Height, format, false) { name = name };
            t.SetPixels(m_Pixels);
            return t;
        }
    }

    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public sealed class Projector : Behaviour
    {
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        /// <summary>
        /// The draw calls have empty bodies here, so only color and matrix keep what is set on
        /// them.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// This always gives false, so code guarded by a button never runs; Unity returns true on
        /// the frame the button is clicked.
        /// </summary>
        public static bool Button(Rect position, string text) => false;
    }

    [Serializable]
    public struct LayerMask
    {
        // Unity's built-in layers, then the game's own (user layers start at 8).
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "GUI", "ModelLayer" };

        int m_Mask;

        public static implicit operator int(LayerMask m) => m.m_Mask;
        public static implicit operator LayerMask(int i) => new LayerMask { m_Mask = i };

        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_Names, layerName);

        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }
}
