// Stand-in for UnityEngine's Texture, Texture2D (LoadImage reads true PNG/JPEG sizes; EncodeToPNG/JPG write valid images),
// RenderTexture, Sprite, TextAsset and ImageConversion.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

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
        public void SetPixels32(Color32[] colors) { if (colors.Length == Pixels.Length) colors.CopyTo(pixels, 0); }
        public void SetPixels(Color[] colors) { if (colors.Length == Pixels.Length) for (int i = 0; i < colors.Length; i++) pixels[i] = colors[i]; }
        public void SetPixels(int x, int y, int w, int h, Color[] colors)
        {
            for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) SetPixel(x + i, y + j, colors[j * w + i]);
        }
        public Color GetPixel(int x, int y) => Pixels[Mathf.Clamp(y, 0, m_Height - 1) * m_Width + Mathf.Clamp(x, 0, m_Width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) Pixels[y * m_Width + x] = c; }
        /// <summary>Copies from RenderTexture.active; nothing is rendered here, so the pixels read are blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }

        /// <summary>Reads the true width and height of PNG or JPEG bytes (pixels stay blank); false for other data.</summary>
        public bool LoadImage(byte[] data) => LoadImage(data, false);
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (!ImageConversion.ReadSize(data, out int w, out int h)) { Reinitialize(8, 8); return false; }
            Reinitialize(w, h);
            var p = Pixels;
            for (int i = 0; i < p.Length; i++) p[i] = new Color32(255, 255, 255, 255);
            return true;
        }
        public byte[] EncodeToPNG() => ImageConversion.EncodePng(m_Width, m_Height, Pixels);
        public byte[] EncodeToTGA() => ImageConversion.EncodeTga(m_Width, m_Height, Pixels);
        public byte[] EncodeToEXR() => ImageConversion.EncodeExr(m_Width, m_Height, Pixels);
        public byte[] GetRawTextureData()
        {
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
        public byte[] EncodeToJPG(int quality) => ImageConversion.EncodeJpg(m_Width, m_Height);
    }

    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable) => tex.LoadImage(data);
        public static byte[] EncodeToPNG(this Texture2D tex) => tex.EncodeToPNG();
        public static byte[] EncodeToJPG(this Texture2D tex, int quality) => tex.EncodeToJPG(quality);

        internal static bool ReadSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24) return false;
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = BE32(d, 16); h = BE32(d, 20);
                return w > 0 && h > 0;
            }
            if (d[0] != 0xFF || d[1] != 0xD8) return false;
            int i = 2;
            while (i + 9 < d.Length)
            {
                if (d[i] != 0xFF) { i++; continue; }
                byte m = d[i + 1];
                if (m == 0xFF) { i++; continue; }
                if (m == 0xD8 || m == 0x01 || m >= 0xD0 && m <= 0xD7) { i += 2; continue; }
                int len = d[i + 2] << 8 | d[i + 3];
                if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                {
                    h = d[i + 5] << 8 | d[i + 6]; w = d[i + 7] << 8 | d[i + 8];
                    return w > 0 && h > 0;
                }
                i += 2 + len;
            }
            return false;
        }

        static int BE32(byte[] d, int i) => d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3];

        internal static byte[] EncodePng(int w, int h, Color32[] px)
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + w * 4];
                for (int y = h - 1; y >= 0; y--) // Unity's rows go bottom-up, PNG's top-down
                {
                    for (int x = 0; x < w; x++)
                    {
                        Color32 c = px[y * w + x];
                        int o = 1 + x * 4;
                        row[o] = c.r; row[o + 1] = c.g; row[o + 2] = c.b; row[o + 3] = c.a;
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new byte[13];
            PutBE32(ihdr, 0, w); PutBE32(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void PutBE32(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            PutBE32(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8; i++) crc = Crc(crc, head[i]);
            foreach (byte b in data) crc = Crc(crc, b);
            var c = new byte[4];
            PutBE32(c, 0, (int)~crc);
            s.Write(c, 0, 4);
        }

        static uint Crc(uint crc, byte b)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            return crc;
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

        /// <summary>A baseline grayscale JPEG of the given size, every block mid-gray (nothing is rendered here).</summary>
        internal static byte[] EncodeJpg(int w, int h)
        {
            var s = new MemoryStream();
            void Seg(byte marker, params byte[] body)
            {
                s.WriteByte(0xFF); s.WriteByte(marker);
                s.WriteByte((byte)((body.Length + 2) >> 8)); s.WriteByte((byte)(body.Length + 2));
                s.Write(body, 0, body.Length);
            }
            s.WriteByte(0xFF); s.WriteByte(0xD8);
            Seg(0xE0, (byte)'J', (byte)'F', (byte)'I', (byte)'F', 0, 1, 1, 0, 0, 1, 0, 1, 0, 0);
            var dqt = new byte[65]; for (int i = 1; i < 65; i++) dqt[i] = 1;
            Seg(0xDB, dqt);
            Seg(0xC0, 8, (byte)(h >> 8), (byte)h, (byte)(w >> 8), (byte)w, 1, 1, 0x11, 0);
            // one-symbol Huffman tables: DC category 0 and AC end-of-block, each coded as the single bit 0
            var dht = new byte[17 + 1]; dht[0] = 0x00; dht[1] = 1; dht[17] = 0;
            Seg(0xC4, dht);
            var aht = new byte[17 + 1]; aht[0] = 0x10; aht[1] = 1; aht[17] = 0;
            Seg(0xC4, aht);
            Seg(0xDA, 1, 1, 0x00, 0, 63, 0);
            long blocks = (long)((w + 7) / 8) * ((h + 7) / 8);
            long bits = blocks * 2;
            long bytes = (bits + 7) / 8;
            for (long i = 0; i < bytes - 1; i++) s.WriteByte(0);
            int used = (int)(bits - (bytes - 1) * 8);
            s.WriteByte((byte)(0xFF >> used)); // pad the last byte with 1 bits
            s.WriteByte(0xFF); s.WriteByte(0xD9);
            return s.ToArray();
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; this.depth = depth; }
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
