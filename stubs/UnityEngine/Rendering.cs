// Stand-in for UnityEngine's rendering data (Renderer, MeshRenderer, MeshFilter, Material, Shader, Mesh,
// Texture2D, Sprite, Light, TextMesh, ParticleSystem; Unity is not here). Nothing is drawn: these keep
// what the scripts set so they can read it back. Renderer.material gives the renderer its own copy of
// the shared material on first use, as in Unity; Renderer.bounds and Mesh.bounds are real; Mesh
// recalculates real normals; Texture2D keeps its pixels and encodes a real PNG.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine
{
    using UnityEngine.Rendering;

    public class Renderer : Component
    {
        Material[] mats = new Material[0];
        // Materials this renderer has made or been given as its own (runtime state, not cloned).
        [NonSerialized] List<Material> owned = new List<Material>();

        public bool enabled { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool castShadows
        {
            get { return shadowCastingMode != ShadowCastingMode.Off; }
            set { shadowCastingMode = value ? ShadowCastingMode.On : ShadowCastingMode.Off; }
        }
        // No camera culls anything here: a renderer that draws counts as seen.
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

        public Material sharedMaterial
        {
            get { return mats.Length > 0 ? mats[0] : null; }
            set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
        }
        public Material material
        {
            get { Own(0); return sharedMaterial; }
            set { sharedMaterial = value; owned.Add(value); }
        }
        public Material[] materials
        {
            get { for (int i = 0; i < mats.Length; i++) Own(i); return (Material[])mats.Clone(); }
        }

        void Own(int i)
        {
            if (i >= mats.Length || mats[i] == null || owned.Contains(mats[i])) return;
            mats[i] = new Material(mats[i]) { name = mats[i].name + " (Instance)" };
            owned.Add(mats[i]);
        }

        // The world box around the mesh of the MeshFilter beside it (a point at the object without one).
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Mesh mesh = filter != null ? filter.sharedMesh : null;
                if (mesh == null) return new Bounds(transform.position, Vector3.zero);
                return Collider.ToWorld(transform, mesh.bounds.center, mesh.bounds.size);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// This returns the shared mesh itself. In Unity, reading mesh gives the filter its own
        /// copy of the shared mesh on first use.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, float> globalFloats = new Dictionary<string, float>();

        Shader() { }

        public static Shader Find(string name)
        {
            // Any name gives a shader here, made on first request and reused after that. Unity
            // returns null for a shader it cannot find.
            if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
            return s;
        }

        public static void SetGlobalFloat(string name, float value) { globalFloats[name] = value; }
    }

    public class Material : Object
    {
        // Named properties in two lists, so Instantiate copies them.
        List<string> keys = new List<string>();
        List<object> values = new List<object>();

        Material() { }
        public Material(Shader shader) { this.shader = shader; SetColor("_Color", Color.white); }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            keys.AddRange(source.keys);
            values.AddRange(source.values);
        }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void SetColor(string name, Color value) { Set(name, value); }
        public void SetFloat(string name, float value) { Set(name, value); }
        public void SetVector(string name, Vector4 value) { Set(name, value); }
        public void SetMatrix(string name, Matrix4x4 value) { Set(name, value); }
        public Color GetColor(string name) { int i = keys.IndexOf(name); return i >= 0 && values[i] is Color c ? c : Color.clear; }

        void Set(string name, object value)
        {
            int i = keys.IndexOf(name);
            if (i >= 0) values[i] = value;
            else { keys.Add(name); values.Add(value); }
        }
    }

    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        int[] tris = new int[0];
        Bounds box;

        // The arrays are copies both ways, as in Unity.
        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
        /// <summary>
        /// There is no setter here, so normals come only from RecalculateNormals. Unity's Mesh also
        /// lets scripts assign normals.
        /// </summary>
        public Vector3[] normals { get { return (Vector3[])norms.Clone(); } }
        public int[] triangles
        {
            get { return (int[])tris.Clone(); }
            set { tris = (int[])value.Clone(); RecalculateBounds(); }
        }
        public Bounds bounds { get { return box; } }

        public void RecalculateBounds()
        {
            box = verts.Length == 0 ? new Bounds() : new Bounds(verts[0], Vector3.zero);
            foreach (Vector3 v in verts) box.Encapsulate(v);
        }

        // Each vertex gets the normalized sum of its triangles' area-weighted face normals.
        public void RecalculateNormals()
        {
            var n = new Vector3[verts.Length];
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 a = verts[tris[i]], face = Vector3.Cross(verts[tris[i + 1]] - a, verts[tris[i + 2]] - a);
                for (int k = 0; k < 3; k++) n[tris[i + k]] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            norms = n;
        }
    }

    public enum TextureFormat { RGBA32 = 4 }

    public sealed class Texture2D : Object
    {
        Color32[] pixels;

        Texture2D() { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        /// <summary>
        /// mipChain and linear are ignored here, so only one level of pixels is kept. Unity also
        /// holds mip levels when mipChain is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            pixels = new Color32[width * height];
        }

        public int width { get; private set; }
        public int height { get; private set; }
        public TextureFormat format { get; private set; }

        // Rows from the bottom up, as in Unity.
        public Color32[] GetPixels32(int miplevel = 0) { return (Color32[])pixels.Clone(); }
        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length < pixels.Length) throw new ArgumentException("Texture2D.SetPixels32: size of data to be filled was larger than the size of data provided");
            Array.Copy(colors, pixels, pixels.Length);
        }
        /// <summary>
        /// This does nothing here, because SetPixels32 already changed what GetPixels32 and
        /// EncodeToPNG read. In Unity, Apply uploads the pixels to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
        /// <summary>
        /// This leaves the texture unchanged. Unity converts it to a compressed format.
        /// </summary>
        public void Compress(bool highQuality) { }

        // An 8-bit RGBA PNG of the pixels, top row first.
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    raw.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4);
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
            var header = new MemoryStream();
            WriteBigEndian(header, width);
            WriteBigEndian(header, height);
            header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            Chunk(png, "IHDR", header.ToArray());
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            var body = new MemoryStream();
            body.Write(Encoding.ASCII.GetBytes(type), 0, 4);
            body.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body.ToArray())
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            WriteBigEndian(png, data.Length);
            body.WriteTo(png);
            WriteBigEndian(png, (int)~crc);
        }

        static void WriteBigEndian(Stream s, int v)
        {
            s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
        }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot is dropped here. Unity's Sprite keeps it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
    }

    public class Light : Behaviour { }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public TextAnchor anchor { get; set; }
    }

    public class ParticleSystem : Component { }
}
