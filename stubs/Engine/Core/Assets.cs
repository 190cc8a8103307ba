// Stand-in for Unity's assets: textures (no pixels are decoded; LoadImage reads the size), sprites,
// materials, shaders, text assets, and Resources (blank placeholders; TextAssets read shipped files).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 64;
        public virtual int height { get; set; } = 64;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public TextureFormat format { get; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width; this.height = height; format = textureFormat;
        }
        public static Texture2D whiteTexture => new Texture2D(4, 4) { name = "UnityWhite" };
        public static Texture2D blackTexture => new Texture2D(4, 4);
        // No decoding: the size is read from a PNG or JPEG header.
        public bool LoadImage(byte[] data) => LoadImage(data, false);
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
                return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 9 < data.Length; i += 2 + (data[i + 2] << 8 | data[i + 3]))
                {
                    if (data[i] != 0xFF) break;
                    if (data[i + 1] >= 0xC0 && data[i + 1] <= 0xC3)
                    {
                        height = data[i + 5] << 8 | data[i + 6];
                        width = data[i + 7] << 8 | data[i + 8];
                        return true;
                    }
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns an empty array here, whereas Unity's EncodeToPNG returns the texture encoded as
        /// PNG.
        /// </summary>
        public byte[] EncodeToPNG() => new byte[0];
        /// <summary>
        /// Does nothing here; Unity's Apply uploads changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public int depth { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        /// <summary>
        /// Allocates nothing and always reports success; Unity's Create makes the render texture on
        /// the GPU.
        /// </summary>
        public bool Create() => true;
        public void Release() { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
        /// <summary>
        /// pixelsPerUnit is ignored here; Unity uses it to size the sprite in world units.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot);
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        /// <summary>
        /// Gives a new Shader for any name, whereas Unity's Shader.Find returns null for a name it
        /// does not know.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name)
        {
            lock (s_Ids) { if (!s_Ids.TryGetValue(name, out var id)) s_Ids[name] = id = s_Ids.Count + 1; return id; }
        }
        public static void EnableKeyword(string keyword) { }
        public static void DisableKeyword(string keyword) { }
        public static void SetGlobalMatrixArray(string name, Matrix4x4[] values) { }
        public static void SetGlobalVectorArray(string name, Vector4[] values) { }
    }

    // Holds the values set on it, keyed by property id.
    public class Material : Object
    {
        readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();
        public Shader shader { get; set; }
        public string[] shaderKeywords { get; set; } = new string[0];
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; m_Values = new Dictionary<int, object>(source.m_Values); }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int id, Color value) => m_Values[id] = value;
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Color GetColor(int id) => m_Values.TryGetValue(id, out var v) ? (Color)v : Color.white;
        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);
        public void SetTexture(int id, Texture value) => m_Values[id] = value;
        public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));
        public Texture GetTexture(int id) => m_Values.TryGetValue(id, out var v) ? (Texture)v : null;
        public void SetFloat(string name, float value) => m_Values[Shader.PropertyToID(name)] = value;
        public float GetFloat(string name) => m_Values.TryGetValue(Shader.PropertyToID(name), out var v) ? (float)v : 0;
        /// <summary>
        /// Keywords are ignored and shaderKeywords stays as it is; in Unity, enabling or disabling
        /// a keyword changes the material's keyword list.
        /// </summary>
        public void EnableKeyword(string keyword) { }
        public void DisableKeyword(string keyword) { }
    }

    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; bytes = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] data) { bytes = data; text = System.Text.Encoding.UTF8.GetString(data); }
        public string text { get; }
        public byte[] bytes { get; }
        public override string ToString() => text;
    }

    // No assets exist: Load gives a blank placeholder of the asked type (the same one for the same path);
    // a TextAsset reads Resources/<path>(.txt|.json|.bytes) next to the program where it is shipped.
    public static class Resources
    {
        internal static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            var t = systemTypeInstance;
            // an untyped load or a component's finds the GameObject placeholder at that path
            var key = t == typeof(Object) || typeof(Component).IsAssignableFrom(t) ? typeof(GameObject) : t;
            if (!s_Cache.TryGetValue((path, key), out var o) || !o)
            {
                var name = Path.GetFileName(path);
                if (key == typeof(TextAsset))
                {
                    var file = new[] { "", ".txt", ".json", ".bytes" }
                        .Select(e => Path.Combine(AppContext.BaseDirectory, "Resources", path + e)).FirstOrDefault(File.Exists);
                    if (file == null) { Debug.LogWarning("Resources.Load: no file for " + path); return null; }
                    o = new TextAsset(File.ReadAllBytes(file));
                }
                else if (key == typeof(GameObject)) o = new GameObject(name, true) { m_Asset = true, m_MadeUp = true };
                else if (key == typeof(Texture) || key == typeof(Texture2D)) o = new Texture2D(64, 64);
                else if (key == typeof(Sprite)) o = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
                else if (key == typeof(Material)) o = new Material((Shader)null);
                else if (!key.IsAbstract && typeof(Object).IsAssignableFrom(key)) o = (Object)Activator.CreateInstance(key, true);
                else return null;
                o.name = name;
                s_Cache[(path, key)] = o;
            }
            return key == t || t == typeof(Object) ? o : ((GameObject)o).GetComponent(t);
        }
        /// <summary>
        /// Completes at once without unloading anything, whereas Unity unloads unused assets
        /// asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
