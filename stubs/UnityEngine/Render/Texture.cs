// Stand-in for UnityEngine's Texture and Texture2D (engine not present): pixel holders that can write a real PNG.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode;
    }

    /// <summary>Pixels are kept bottom row first, as the engine orders them.</summary>
    public class Texture2D : Texture
    {
        private Color[] _px;
        private int _w, _h;
        public TextureFormat format { get; private set; }
        internal byte[] imageBytes { get; private set; }
        private Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            _w = Math.Max(0, width); _h = Math.Max(0, height); this.format = format;
            _px = new Color[_w * _h];
        }
        public override int width { get { return _w; } set { } }
        public override int height { get { return _h; } set { } }
        public bool Resize(int width, int height) { _w = width; _h = height; _px = new Color[_w * _h]; return true; }
        /// <summary>
        /// Coordinates out of range are always clamped here, whatever wrapMode says; Unity clamps
        /// or repeats them according to the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return _px[Mathf.Clamp(y, 0, _h - 1) * _w + Mathf.Clamp(x, 0, _w - 1)]; }
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < _w && y < _h) _px[y * _w + x] = color; }
        public Color[] GetPixels() { return (Color[])_px.Clone(); }
        public void SetPixels(Color[] colors) { if (colors.Length != _px.Length) throw new ArgumentException("Texture2D.SetPixels: array size does not match texture size"); _px = (Color[])colors.Clone(); }
        /// <summary>
        /// Does nothing in this stub, while Unity uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
        /// <summary>No screen exists here: the read area becomes opaque black.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
        }
        /// <summary>Keeps the bytes; a PNG's header gives the new size (pixels become blank).</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            imageBytes = data;
            // Only PNG data changes the size; any other non-empty data still returns true with the
            // old size, while Unity also decodes JPG and returns false when decoding fails.
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
                Resize(BE(data, 16), BE(data, 20));
            return true;
        }
        private static int BE(byte[] b, int i) { return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3]; }

        /// <summary>A valid 8-bit RGBA PNG of the pixels.</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = _h - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < _w; x++)
                {
                    Color32 c = _px[y * _w + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var ihdr = new byte[13];
            PutBE(ihdr, 0, _w); PutBE(ihdr, 4, _h); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        private static void PutBE(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }
        private static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8]; PutBE(head, 0, data.Length); Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8); s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var c = new byte[4]; PutBE(c, 0, (int)~crc); s.Write(c, 0, 4);
        }
    }
}
