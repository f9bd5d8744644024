// Stand-in for the Unity engine: asset objects (no renderer or audio device: they keep state only).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Lifecycle.Send(so, "Awake");
            Lifecycle.Send(so, "OnEnable");
            return so;
        }
    }

    public class TextAsset : Object
    {
        internal byte[] data = Array.Empty<byte>();
        public TextAsset() { }
        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return System.Text.Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        public override string ToString() => text;
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }
    public enum RenderTextureReadWrite { Default, Linear, sRGB }

    public class Texture : Object
    {
        internal int w, h;
        public virtual int width { get => w; set => w = value; }
        public virtual int height { get => h; set => h = value; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        internal Color32[] pixels;
        private readonly TextureFormat textureFormat;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            w = width;
            h = height;
            this.textureFormat = textureFormat;
            pixels = new Color32[Math.Max(0, width * height)];
        }

        public TextureFormat format => textureFormat;
        /// <summary>
        /// Does nothing in this stub; in Unity, Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        /// <summary>
        /// Leaves the format and pixels unchanged in this stub; in Unity, Compress converts the
        /// texture to a compressed format.
        /// </summary>
        public void Compress(bool highQuality) { }

        /// <summary>No renderer: nothing is drawn, so the read pixels are blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int px = destX + x, py = destY + y;
                    if (px >= 0 && py >= 0 && px < w && py < h) pixels[py * w + px] = default;
                }
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length != w * h) throw new ArgumentException("Array size must be width*height");
            pixels = (Color32[])colors.Clone();
        }
    }

    public static class ImageConversion
    {
        /// <summary>Reads the size from a PNG or JPEG header (no decoder: pixels stay blank).</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            if (!TryReadImageSize(data, out int width, out int height)) return false;
            // The texture keeps its constructor format here; Unity's LoadImage makes PNG data
            // RGBA32 and JPEG data RGB24.
            tex.w = width;
            tex.h = height;
            tex.pixels = new Color32[width * height];
            return true;
        }

        internal static bool TryReadImageSize(byte[] d, out int width, out int height)
        {
            width = height = 0;
            if (d == null || d.Length < 24) return false;
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                width = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
                height = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
                return width > 0 && height > 0;
            }
            if (d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) return false;
                    byte marker = d[i + 1];
                    int len = d[i + 2] << 8 | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        height = d[i + 5] << 8 | d[i + 6];
                        width = d[i + 7] << 8 | d[i + 8];
                        return width > 0 && height > 0;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }

        /// <summary>Encodes the texture's pixels as an RGBA PNG (rows bottom-up in the texture, top-down in the file).</summary>
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            int w = tex.width, h = tex.height;
            var raw = new MemoryStream();
            for (int y = h - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++)
                {
                    Color32 c = tex.pixels[y * w + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new byte[13];
            WriteBE(ihdr, 0, w); WriteBE(ihdr, 4, h);
            // Colour type 6 (8-bit RGBA) is written for every texture in this stub; Unity writes
            // no alpha channel when the texture's format has none, such as RGB24.
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        private static void WriteBE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            WriteBE(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head);
            s.Write(data);
            uint crc = 0xFFFFFFFF;
            void Add(byte[] bytes, int from) { for (int i = from; i < bytes.Length; i++) { crc ^= bytes[i]; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; } }
            Add(head, 4);
            Add(data, 0);
            crc ^= 0xFFFFFFFF;
            var tail = new byte[4];
            WriteBE(tail, 0, (int)crc);
            s.Write(tail);
        }
    }

    public class RenderTexture : Texture
    {
        private bool created;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            // The depth and format arguments are dropped in this stub, unlike Unity, where the
            // RenderTexture keeps them.
            w = width;
            h = height;
        }

        public static RenderTexture active { get; set; }
        public bool autoGenerateMips { get; set; } = true;
        public bool useMipMap { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool Create() => created = true;
        public bool IsCreated() => created;
        public void Release() => created = false;

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            // A new texture is made on every call in this stub; Unity reuses pooled temporaries
            // with matching settings.
            var rt = new RenderTexture(width, height, depthBuffer, format);
            rt.Create();
            return rt;
        }

        public static void ReleaseTemporary(RenderTexture temp) => temp?.Release();
    }

    public static class Graphics
    {
        /// <summary>No renderer: nothing is drawn.</summary>
        public static void Blit(Texture source, RenderTexture dest) { }
    }

    public static class ScreenCapture
    {
        /// <summary>No window: nothing to capture; the call is logged.</summary>
        public static void CaptureScreenshot(string filename) => Debug.Log("CaptureScreenshot (no window): " + filename);
    }

    public sealed class Sprite : Object
    {
        private Texture2D tex;
        private Rect rectValue;
        internal Vector2 pivotValue;
        internal float pixelsPerUnit = 100f;

        public Texture2D texture => tex;
        public Rect textureRect => rectValue;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { tex = texture, rectValue = rect, pivotValue = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
    }

    public class Material : Object
    {
        private readonly Dictionary<int, Texture> textures = new Dictionary<int, Texture>();

        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
            foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
        }

        internal Material() { }

        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;

        public Texture GetTexture(int nameID) => textures.TryGetValue(nameID, out Texture t) ? t : null;
        /// <summary>
        /// Only textures stored through SetTexture count here; in Unity, HasProperty is true for
        /// any property the shader declares.
        /// </summary>
        public bool HasProperty(int nameID) => textures.ContainsKey(nameID);
        internal void SetTexture(int nameID, Texture t) => textures[nameID] = t;
    }

    public sealed class Mesh : Object
    {
        public Color32[] colors32 { get; set; } = Array.Empty<Color32>();
    }

    public sealed class AudioClip : Object
    {
        internal float lengthSeconds;
        public float length => lengthSeconds;
    }

    [Serializable]
    public class AnimationCurve { }
}
