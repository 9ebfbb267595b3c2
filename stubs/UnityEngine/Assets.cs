// Stand-in for the Unity engine: assets (textures with real PNG output, sprites, clips, text) and the components that only keep state (camera, audio, animator, particles, renderers, canvas, colliders).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        Color32[] pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        /// <summary>
        /// Format and mipmap are ignored: every texture keeps 32-bit colors, while Unity stores the
        /// format given and can build mipmaps.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width; this.height = height;
            pixels = new Color32[Math.Max(0, width * height)];
        }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public void Apply() { }
        /// <summary>Reads from RenderTexture.active; nothing renders here, so the pixels are black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
        }

        public byte[] EncodeToPNG()
        {
            using var ms = new MemoryStream();
            ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            BE(ihdr, 0, (uint)width); BE(ihdr, 4, (uint)height);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(ms, "IHDR", ihdr);
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++) { var p = pixels[y * width + x]; raw.Write(new[] { p.r, p.g, p.b, p.a }); }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            Chunk(ms, "IDAT", z.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }
        static void BE(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8]; BE(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head);
            s.Write(data);
            uint crc = 0xFFFFFFFF;
            foreach (var b in head.Skip(4).Concat(data))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var c = new byte[4]; BE(c, 0, ~crc); s.Write(c);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int depth, antiAliasing = 1, anisoLevel;
        public bool isPowerOfTwo;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public void Release() { }
        public bool Create() => true;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture != null ? texture.name : "" };
        /// <summary>
        /// pixelsPerUnit is dropped, so it never changes the sprite here; Unity uses it to size the
        /// sprite in world units.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot);
    }

    /// <summary>
    /// Every clip reports one second here; Unity gives the length of the clip's audio.
    /// </summary>
    public class AudioClip : Object { public float length => 1f; }
    public class TextAsset : Object
    {
        internal byte[] data;
        public TextAsset() { data = new byte[0]; }
        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text); }
        public string text => System.Text.Encoding.UTF8.GetString(data);
        public byte[] bytes => data;
    }
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        /// <summary>
        /// Any name yields a shader, made and cached on first request; Unity returns null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader { name = name }; return s; }
    }
    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material m) { shader = m.shader; color = m.color; mainTexture = m.mainTexture; name = m.name; }
        /// <summary>
        /// Ignored, and SetColor keeps only _Color; Unity stores any named property on the
        /// material.
        /// </summary>
        public void SetFloat(string n, float v) { }
        public void SetColor(string n, Color c) { if (n == "_Color") color = c; }
    }
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        /// <summary>
        /// Holds one material: a set array keeps only its first element, unlike Unity, where a
        /// renderer may carry several.
        /// </summary>
        public Material[] materials { get { return material == null ? new Material[0] : new[] { material }; } set { material = value.FirstOrDefault(); } }
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }
    public class MeshFilter : Component { public Mesh mesh; public Mesh sharedMesh { get { return mesh; } set { mesh = value; } } }
    public class Rigidbody : Component { public bool isKinematic; public bool useGravity = true; }

    /// <summary>A camera renders nothing here; it keeps its settings.</summary>
    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;
        public float depth;
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
        public void Render() { }
    }

    public class AudioListener : Behaviour { public static float volume = 1; public static bool pause; }
    /// <summary>Plays nothing here: it knows its clip and whether it is playing.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop, mute, playOnAwake = true;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null; }
        public void Play(ulong delay) { Play(); }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        /// <summary>
        /// One-shot calls are ignored here, where Unity plays the given clip once at the given
        /// volume scale.
        /// </summary>
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float v) { }
    }

    /// <summary>Plays no animation here: it keeps the state it is given.</summary>
    public class Animator : Behaviour
    {
        public float speed = 1;
        public string currentState;
        public void Play(string state) { currentState = state; }
        public void Play(string state, int layer) { currentState = state; }
        public void Play(string state, int layer, float t) { currentState = state; }
        public void SetFloat(string n, float v) { }
    }

    /// <summary>Draws no particles here: it knows whether it is playing.</summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Play(bool withChildren) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Stop(bool withChildren) { isPlaying = false; }
        public void Clear() { }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public bool overrideSorting;
        public Camera worldCamera;
        public RenderMode renderMode;
        public string sortingLayerName = "Default";
    }
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        internal virtual bool Contains(Vector2 p) => false;
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override bool Contains(Vector2 p)
        {
            var s = transform.lossyScale; var c = transform.position;
            // The box is tested axis-aligned in world space, with its rotation ignored; Unity's
            // box turns with the transform.
            return Math.Abs(p.x - c.x - offset.x * s.x) <= Math.Abs(size.x * s.x) / 2 && Math.Abs(p.y - c.y - offset.y * s.y) <= Math.Abs(size.y * s.y) / 2;
        }
    }
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override bool Contains(Vector2 p)
        {
            var s = transform.lossyScale; var c = transform.position;
            // Radius scales by the absolute x scale only; Unity scales it by the larger of the
            // absolute x and y scales.
            return Vector2.Distance(p, new Vector2(c.x + offset.x * s.x, c.y + offset.y * s.y)) <= radius * Math.Abs(s.x);
        }
    }
    public static class Physics2D
    {
        /// <summary>The first active, enabled collider whose shape holds the point.</summary>
        public static Collider2D OverlapPoint(Vector2 point) =>
            Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider2D>()).FirstOrDefault(c => c.enabled && c.Contains(point));
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        /// <summary>Finds src/Resources/path.EXT; the extension picks the kind, and a kind that fits the type asked is preferred.</summary>
        public static Object Load(string path, Type type)
        {
            var full = Path.Combine(Engine.ResourcesRoot, path.Replace('\\', '/'));
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var files = Directory.GetFiles(dir, Path.GetFileName(full) + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full)).OrderBy(f => f).ToList();
            var file = files.FirstOrDefault(f => type.IsAssignableFrom(KindOf(f, type)) || KindOf(f, type).IsAssignableFrom(type)) ?? (type == typeof(Object) ? files.FirstOrDefault() : null);
            if (file == null) return null;
            var kind = KindOf(file, type);
            var key = file + "|" + kind.Name;
            if (cache.TryGetValue(key, out var hit)) return type.IsInstanceOfType(hit) ? hit : null;
            Object asset;
            var name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file))
            {
                case ".prefab": asset = PrefabLoader.LoadPrefab(file); break;
                case ".asset": asset = PrefabLoader.LoadAsset(file); break;
                case ".wav": case ".mp3": case ".ogg": asset = new AudioClip(); break;
                case ".png": case ".jpg":
                    // Image files are not read: each becomes a blank 4×4 texture, and a sprite
                    // gets a fixed 100×100 rect, while Unity loads the image's real pixels and
                    // size.
                    var tex = new Texture2D(4, 4) { name = name };
                    asset = kind == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f)) : (Object)tex;
                    break;
                default: asset = new TextAsset { data = File.ReadAllBytes(file) }; break;
            }
            asset.name = name;
            cache[key] = asset;
            return type.IsInstanceOfType(asset) ? asset : null;
        }
        static Type KindOf(string file, Type asked)
        {
            switch (Path.GetExtension(file))
            {
                case ".prefab": return typeof(GameObject);
                case ".asset": return typeof(ScriptableObject);
                case ".wav": case ".mp3": case ".ogg": return typeof(AudioClip);
                case ".png": case ".jpg": return asked == typeof(Sprite) ? typeof(Sprite) : typeof(Texture2D);
                default: return typeof(TextAsset);
            }
        }
    }
}
