// Stand-in for UnityEngine's Texture, Texture2D (LoadImage decodes PNG/JPEG pixels and EncodeToPNG/JPG encode them, through
// SkiaSharp), RenderTexture, Sprite, TextAsset and ImageConversion.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using SkiaSharp;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }

    public class Texture : Object
    {
        internal int m_Width, m_Height;
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
    }

    public sealed class Texture2D : Texture
    {
        Color32[] pixels;
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = Math.Max(1, width); m_Height = Math.Max(1, height); format = textureFormat;
        }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain) { }


        Color32[] Pixels => pixels != null && pixels.Length == m_Width * m_Height ? pixels : pixels = new Color32[m_Width * m_Height];

        public bool Reinitialize(int width, int height) { m_Width = width; m_Height = height; pixels = null; return true; }
        public bool Resize(int width, int height) => Reinitialize(width, height);
        /// <summary>
        /// Does nothing in this stub, since the pixels live only in the managed array; in Unity,
        /// Apply uploads pixel changes to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
        public Color32[] GetPixels32() => (Color32[])Pixels.Clone();
        public Color[] GetPixels() => Array.ConvertAll(Pixels, c => (Color)c);
        public Color[] GetPixels(int x, int y, int w, int h)
        {
            var r = new Color[w * h];
            for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) r[j * w + i] = GetPixel(x + i, y + j);
            return r;
        }
        /// <summary>
        /// Unless the length equals width times height, the call does nothing here, unlike Unity,
        /// which raises an error when the array is too short.
        /// </summary>
        public void SetPixels32(Color32[] colors) { if (colors.Length == Pixels.Length) colors.CopyTo(pixels, 0); }
        public void SetPixels(Color[] colors) { if (colors.Length == Pixels.Length) for (int i = 0; i < colors.Length; i++) pixels[i] = colors[i]; }
        public void SetPixels(int x, int y, int w, int h, Color[] colors)
        {
            for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) SetPixel(x + i, y + j, colors[j * w + i]);
        }
        /// <summary>
        /// Out-of-range coordinates are always clamped here, whatever the wrap mode, while Unity
        /// clamps or repeats them according to the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => Pixels[Mathf.Clamp(y, 0, m_Height - 1) * m_Width + Mathf.Clamp(x, 0, m_Width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) Pixels[y * m_Width + x] = c; }
        /// <summary>Copies from RenderTexture.active; nothing is rendered here, so the pixels read are blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }

        /// <summary>Decodes PNG or JPEG bytes into the texture (its size and pixels); false for other data.</summary>
        public bool LoadImage(byte[] data) => LoadImage(data, false);
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            using var codec = data == null || data.Length == 0 ? null : SKCodec.Create(new MemoryStream(data));
            if (codec == null || codec.EncodedFormat != SKEncodedImageFormat.Png && codec.EncodedFormat != SKEncodedImageFormat.Jpeg) { Reinitialize(8, 8); return false; }
            using var bitmap = SKBitmap.Decode(codec, new SKImageInfo(codec.Info.Width, codec.Info.Height, SKColorType.Rgba8888, SKAlphaType.Unpremul));
            if (bitmap == null) { Reinitialize(8, 8); return false; }
            Reinitialize(bitmap.Width, bitmap.Height);
            var bytes = new byte[bitmap.RowBytes * m_Height];
            Marshal.Copy(bitmap.GetPixels(), bytes, 0, bytes.Length);
            var p = Pixels;
            for (int y = 0; y < m_Height; y++) // Unity's rows go bottom-up, the image's top-down
                for (int x = 0; x < m_Width; x++)
                {
                    int o = (m_Height - 1 - y) * bitmap.RowBytes + x * 4;
                    p[y * m_Width + x] = new Color32(bytes[o], bytes[o + 1], bytes[o + 2], bytes[o + 3]);
                }
            return true;
        }
        public byte[] EncodeToPNG() => ImageConversion.Encode(m_Width, m_Height, Pixels, SKEncodedImageFormat.Png, 100);
        public byte[] EncodeToTGA() => ImageConversion.EncodeTga(m_Width, m_Height, Pixels);
        public byte[] EncodeToEXR() => ImageConversion.EncodeExr(m_Width, m_Height, Pixels);
        public byte[] GetRawTextureData()
        {
            // Only the base level comes back, in R, G, B, A byte order for every four-byte format;
            // Unity includes the mip levels of a texture with a mip chain and follows each
            // format's own channel order, such as A, R, G, B for ARGB32.
            int n = format == TextureFormat.RGB24 ? 3 : 4;
            var raw = new byte[Pixels.Length * n];
            for (int i = 0; i < pixels.Length; i++)
            {
                raw[i * n] = pixels[i].r; raw[i * n + 1] = pixels[i].g; raw[i * n + 2] = pixels[i].b;
                if (n == 4) raw[i * n + 3] = pixels[i].a;
            }
            return raw;
        }
        public byte[] EncodeToJPG() => EncodeToJPG(75);
        public byte[] EncodeToJPG(int quality) => ImageConversion.Encode(m_Width, m_Height, Pixels, SKEncodedImageFormat.Jpeg, quality);
    }

    public static class ImageConversion
    {
        /// <summary>
        /// markNonReadable is ignored, so the pixels stay readable; in Unity, true drops the
        /// CPU-side copy after upload.
        /// </summary>
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable) => tex.LoadImage(data);
        public static byte[] EncodeToPNG(this Texture2D tex) => tex.EncodeToPNG();
        public static byte[] EncodeToJPG(this Texture2D tex, int quality) => tex.EncodeToJPG(quality);

        /// <summary>The pixels (rows bottom-up, as Unity keeps them) encoded as PNG or JPEG.</summary>
        internal static byte[] Encode(int w, int h, Color32[] px, SKEncodedImageFormat format, int quality)
        {
            using var bitmap = new SKBitmap(new SKImageInfo(w, h, SKColorType.Rgba8888, SKAlphaType.Unpremul));
            var bytes = new byte[bitmap.RowBytes * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    Color32 c = px[y * w + x];
                    int o = (h - 1 - y) * bitmap.RowBytes + x * 4;
                    bytes[o] = c.r; bytes[o + 1] = c.g; bytes[o + 2] = c.b; bytes[o + 3] = c.a;
                }
            Marshal.Copy(bytes, 0, bitmap.GetPixels(), bytes.Length);
            using var data = bitmap.Encode(format, quality);
            return data.ToArray();
        }

        /// <summary>Uncompressed 32-bit TGA, rows bottom-up as Unity keeps them.</summary>
        internal static byte[] EncodeTga(int w, int h, Color32[] px)
        {
            var b = new byte[18 + w * h * 4];
            b[2] = 2; b[12] = (byte)w; b[13] = (byte)(w >> 8); b[14] = (byte)h; b[15] = (byte)(h >> 8); b[16] = 32; b[17] = 8;
            for (int i = 0; i < w * h; i++) { b[18 + i * 4] = px[i].b; b[19 + i * 4] = px[i].g; b[20 + i * 4] = px[i].r; b[21 + i * 4] = px[i].a; }
            return b;
        }

        /// <summary>Uncompressed scanline OpenEXR with half-float A, B, G, R channels.</summary>
        internal static byte[] EncodeExr(int w, int h, Color32[] px)
        {
            var s = new MemoryStream();
            var o = new BinaryWriter(s);
            void Attr(string name, string type, byte[] v) { o.Write(Encoding.ASCII.GetBytes(name + "\0" + type + "\0")); o.Write(v.Length); o.Write(v); }
            byte[] Ints(params int[] v) { var r = new byte[v.Length * 4]; Buffer.BlockCopy(v, 0, r, 0, r.Length); return r; }
            byte[] Floats(params float[] v) { var r = new byte[v.Length * 4]; Buffer.BlockCopy(v, 0, r, 0, r.Length); return r; }
            o.Write(20000630); o.Write(2);
            var ch = new MemoryStream();
            foreach (var c in "ABGR") { ch.Write(Encoding.ASCII.GetBytes(c + "\0")); ch.Write(Ints(1, 0, 1, 1)); }
            ch.WriteByte(0);
            Attr("channels", "chlist", ch.ToArray());
            Attr("compression", "compression", new byte[] { 0 });
            Attr("dataWindow", "box2i", Ints(0, 0, w - 1, h - 1));
            Attr("displayWindow", "box2i", Ints(0, 0, w - 1, h - 1));
            Attr("lineOrder", "lineOrder", new byte[] { 0 });
            Attr("pixelAspectRatio", "float", Floats(1));
            Attr("screenWindowCenter", "v2f", Floats(0, 0));
            Attr("screenWindowWidth", "float", Floats(1));
            o.Write((byte)0);
            int line = w * 4 * 2;
            long start = s.Position + 8L * h;
            for (int y = 0; y < h; y++) o.Write(start + (long)y * (8 + line));
            for (int y = 0; y < h; y++)
            {
                o.Write(y); o.Write(line);
                int row = (h - 1 - y) * w; // EXR rows go top-down
                foreach (int c in new[] { 3, 2, 1, 0 })
                    for (int x = 0; x < w; x++)
                    {
                        Color32 p = px[row + x];
                        o.Write((Half)((c == 0 ? p.r : c == 1 ? p.g : c == 2 ? p.b : p.a) / 255f));
                    }
            }
            return s.ToArray();
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; this.depth = depth; }
        /// <summary>
        /// Reports success without allocating anything, as no GPU texture exists in this stub.
        /// </summary>
        public bool Create() => true;
        public void Release() { }
    }

    public enum SpriteMeshType { FullRect, Tight }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border { get; private set; }
        public Bounds bounds => new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight) =>
            Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            if (Object.IsNull(texture)) { Debug.LogError("Sprite.Create: texture is null"); return null; }
            return new Sprite
            {
                texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit, border = border, name = texture.name,
            };
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text => Encoding.UTF8.GetString(m_Bytes);
        public byte[] bytes => m_Bytes;
        public override string ToString() => text;
    }
}
