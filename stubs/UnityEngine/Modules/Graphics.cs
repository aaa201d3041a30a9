// Stand-in for Unity (UnityEngine): Texture, Texture2D (real pixel array, PNG/JPEG headers, PNG encoding), RenderTexture, Sprite, Material, Shader, GL.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
namespace UnityEngine
{
    /// <summary>
    /// Keeps each Texture2D as a CPU-side Color32 array, created on first use and marked dirty on
    /// writes. An unchanged loaded image re-encodes to its original bytes, while edited pixels go
    /// through a small PNG writer that builds IHDR, zlib-compressed IDAT and IEND chunks, each with
    /// a CRC. Materials store properties in a dictionary keyed by name, and integer ids map back to
    /// names through Shader.PropertyToID. Render textures, sprites and GL mostly record state or do
    /// nothing.
    /// </summary>
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20, ETC_RGB4 = 34, ETC2_RGBA8 = 47, ASTC_4x4 = 48, R8 = 63 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, ARGBFloat = 11, R8 = 16, Default_HDR = 9 }
    public enum RenderTextureReadWrite { Default, Linear, sRGB }
    public enum SpriteMeshType { FullRect, Tight }

    public class Texture : Object
    {
        protected int m_W, m_H;
        public virtual int width { get => m_W; set => m_W = value; }
        public virtual int height { get => m_H; set => m_H = value; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        /// <summary>
        /// U and V share one stored mode here, so setting either changes both, unlike Unity, where
        /// they are independent.
        /// </summary>
        public TextureWrapMode wrapModeU { get => wrapMode; set => wrapMode = value; }
        public TextureWrapMode wrapModeV { get => wrapMode; set => wrapMode = value; }
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        public virtual int mipmapCount => 1;
        public virtual bool isReadable => true;
        public Vector2 texelSize => new Vector2(m_W == 0 ? 0 : 1f / m_W, m_H == 0 ? 0 : 1f / m_H);
        public IntPtr GetNativeTexturePtr() => IntPtr.Zero;
    }

    public class Texture2D : Texture
    {
        Color32[] m_Px; byte[] m_Encoded; bool m_Dirty; bool m_Mip;
        public TextureFormat format { get; private set; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { Init(width, height, textureFormat, mipChain); }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, int mipCount, bool linear) : this(width, height, textureFormat, mipCount != 1) { }
        Texture2D() : this(1, 1) { }
        void Init(int w, int h, TextureFormat f, bool mip) { m_W = Math.Max(1, w); m_H = Math.Max(1, h); format = f; m_Mip = mip; m_Px = null; m_Encoded = null; m_Dirty = false; }
        public override int mipmapCount { get { if (!m_Mip) return 1; int n = 1, s = Math.Max(m_W, m_H); while (s > 1) { s >>= 1; n++; } return n; } }
        public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4); t.Fill(new Color32(255, 255, 255, 255)); t.name = "white"; return t; } }
        public static Texture2D blackTexture { get { var t = new Texture2D(4, 4); t.Fill(new Color32(0, 0, 0, 255)); return t; } }
        public static Texture2D grayTexture { get { var t = new Texture2D(4, 4); t.Fill(new Color32(128, 128, 128, 255)); return t; } }
        void Fill(Color32 c) { var p = Px; for (int i = 0; i < p.Length; i++) p[i] = c; }
        Color32[] Px => m_Px ??= new Color32[m_W * m_H];
        internal byte[] EncodedBytes => m_Encoded;

        public bool LoadImage(byte[] data) => LoadImage(data, false);
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            // Only the width and height are read from the PNG or JPEG header, and every pixel is
            // set to white, unlike Unity, which decodes the image. The input bytes are kept so
            // that EncodeToPNG or EncodeToJPG can return them while no pixel has been written.
            if (data != null && ReadHeader(data, out int w, out int h)) { Init(w, h, TextureFormat.RGBA32, m_Mip); m_Encoded = (byte[])data.Clone(); Fill(new Color32(255, 255, 255, 255)); return true; }
            Init(8, 8, TextureFormat.RGBA32, m_Mip); Fill(new Color32(255, 0, 0, 255)); return false;
        }
        internal static bool ReadHeader(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            { w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19]; h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23]; return w > 0 && h > 0; }
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    int m = d[i + 1];
                    if (m == 0xD8 || m == 0x01 || (m >= 0xD0 && m <= 0xD7) || m == 0xFF) { i += m == 0xFF ? 1 : 2; continue; }
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                    { h = (d[i + 5] << 8) | d[i + 6]; w = (d[i + 7] << 8) | d[i + 8]; return w > 0 && h > 0; }
                    i += 2 + len;
                }
            }
            return false;
        }
        /// <summary>
        /// The data is ignored and only the dirty flag is set, unlike Unity, which copies the bytes
        /// into the texture.
        /// </summary>
        public bool LoadRawTextureData(byte[] data) { m_Dirty = true; return true; }
        public byte[] GetRawTextureData() { var p = Px; var b = new byte[p.Length * 4]; for (int i = 0; i < p.Length; i++) { b[i * 4] = p[i].r; b[i * 4 + 1] = p[i].g; b[i * 4 + 2] = p[i].b; b[i * 4 + 3] = p[i].a; } return b; }
        public byte[] EncodeToPNG()
        {
            if (m_Encoded != null && !m_Dirty && m_Encoded[0] == 0x89) return (byte[])m_Encoded.Clone();
            return Png.Encode(Px, m_W, m_H);
        }
        public byte[] EncodeToJPG() => EncodeToJPG(75);
        /// <summary>
        /// Unless the texture still holds unchanged JPEG bytes, this returns PNG data and ignores
        /// quality, unlike Unity, which always writes JPEG.
        /// </summary>
        public byte[] EncodeToJPG(int quality) => m_Encoded != null && !m_Dirty && m_Encoded[0] == 0xFF ? (byte[])m_Encoded.Clone() : Png.Encode(Px, m_W, m_H);
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
        public void Compress(bool highQuality) { }
        public Color GetPixel(int x, int y) { x = Mathf.Clamp(x, 0, m_W - 1); y = Mathf.Clamp(y, 0, m_H - 1); return Px[y * m_W + x]; }
        /// <summary>
        /// Takes the nearest pixel without blending, unlike Unity, which interpolates between four
        /// neighbours.
        /// </summary>
        public Color GetPixelBilinear(float u, float v) => GetPixel((int)(u * m_W), (int)(v * m_H));
        public void SetPixel(int x, int y, Color c) { if (x < 0 || y < 0 || x >= m_W || y >= m_H) return; Px[y * m_W + x] = c; m_Dirty = true; }
        public Color[] GetPixels() => GetPixels(0, 0, m_W, m_H);
        public Color[] GetPixels(int miplevel) => GetPixels();
        public Color[] GetPixels(int x, int y, int bw, int bh)
        {
            if (x < 0 || y < 0 || bw < 0 || bh < 0 || x + bw > m_W || y + bh > m_H) throw new ArgumentException("Texture rectangle is out of bounds");
            var r = new Color[bw * bh]; var p = Px; for (int j = 0; j < bh; j++) for (int i = 0; i < bw; i++) r[j * bw + i] = p[(y + j) * m_W + x + i]; return r;
        }
        public Color32[] GetPixels32() => (Color32[])Px.Clone();
        public Color32[] GetPixels32(int miplevel) => GetPixels32();
        public void SetPixels(Color[] c) => SetPixels(0, 0, m_W, m_H, c);
        public void SetPixels(Color[] c, int miplevel) => SetPixels(c);
        public void SetPixels(int x, int y, int bw, int bh, Color[] c)
        {
            if (c == null || c.Length < bw * bh) throw new ArgumentException("Array size must be at least width*height");
            var p = Px; for (int j = 0; j < bh; j++) for (int i = 0; i < bw; i++) { int px = x + i, py = y + j; if (px >= 0 && py >= 0 && px < m_W && py < m_H) p[py * m_W + px] = c[j * bw + i]; }
            m_Dirty = true;
        }
        public void SetPixels32(Color32[] c) { if (c == null || c.Length < m_W * m_H) throw new ArgumentException("Array size must be at least width*height"); Array.Copy(c, Px, m_W * m_H); m_Dirty = true; }
        public void SetPixels32(Color32[] c, int miplevel) => SetPixels32(c);
        public void ReadPixels(Rect source, int destX, int destY) => ReadPixels(source, destX, destY, true);
        /// <summary>
        /// Writes opaque black into the target area instead of copying from the active render
        /// target, as Unity does.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            var p = Px; var c = new Color32(0, 0, 0, 255);
            for (int j = 0; j < (int)source.height; j++) for (int i = 0; i < (int)source.width; i++) { int x = destX + i, y = destY + j; if (x >= 0 && y >= 0 && x < m_W && y < m_H) p[y * m_W + x] = c; }
            m_Dirty = true;
        }
        public bool Resize(int w, int h) { Init(w, h, format, m_Mip); return true; }
        public bool Resize(int w, int h, TextureFormat f, bool mip) { Init(w, h, f, mip); return true; }
        public bool Reinitialize(int w, int h) => Resize(w, h);
        public bool Reinitialize(int w, int h, TextureFormat f, bool mip) => Resize(w, h, f, mip);
    }

    public static class ImageConversion
    {
        public static bool LoadImage(Texture2D tex, byte[] data) => tex.LoadImage(data);
        public static bool LoadImage(Texture2D tex, byte[] data, bool markNonReadable) => tex.LoadImage(data, markNonReadable);
        public static byte[] EncodeToPNG(Texture2D tex) => tex.EncodeToPNG();
        public static byte[] EncodeToJPG(Texture2D tex) => tex.EncodeToJPG();
        public static byte[] EncodeToJPG(Texture2D tex, int quality) => tex.EncodeToJPG(quality);
    }

    static class Png
    {
        static uint[] s_Crc;
        static uint Crc(byte[] b, int off, int len)
        {
            if (s_Crc == null) { s_Crc = new uint[256]; for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; s_Crc[n] = c; } }
            uint r = 0xFFFFFFFFu; for (int i = off; i < off + len; i++) r = s_Crc[(r ^ b[i]) & 0xFF] ^ (r >> 8); return r ^ 0xFFFFFFFFu;
        }
        static void BE(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[4 + data.Length]; for (int i = 0; i < 4; i++) b[i] = (byte)type[i]; Array.Copy(data, 0, b, 4, data.Length);
            BE(s, (uint)data.Length); s.Write(b, 0, b.Length); BE(s, Crc(b, 0, b.Length));
        }
        public static byte[] Encode(Color32[] px, int w, int h)
        {
            var o = new MemoryStream(); o.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var hdr = new MemoryStream(); BE(hdr, (uint)w); BE(hdr, (uint)h); hdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5); Chunk(o, "IHDR", hdr.ToArray());
            var raw = new byte[(w * 4 + 1) * h];
            for (int y = 0; y < h; y++) { int r = (h - 1 - y) * (w * 4 + 1); for (int x = 0; x < w; x++) { var c = px[y * w + x]; int i = r + 1 + x * 4; raw[i] = c.r; raw[i + 1] = c.g; raw[i + 2] = c.b; raw[i + 3] = c.a; } }
            var z = new MemoryStream(); using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) zs.Write(raw, 0, raw.Length);
            Chunk(o, "IDAT", z.ToArray()); Chunk(o, "IEND", new byte[0]); return o.ToArray();
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; }
        public int antiAliasing { get; set; } = 1;
        bool m_Created;
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { m_W = width; m_H = height; this.depth = depth; this.format = format; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite rw) : this(width, height, depth, format) { }
        public RenderTexture(RenderTexture other) : this(other.width, other.height, other.depth, other.format) { }
        RenderTexture() : this(256, 256, 0) { }
        public bool Create() { m_Created = true; return true; }
        public bool IsCreated() => m_Created;
        public void Release() { m_Created = false; }
        public void DiscardContents() { }
        public void DiscardContents(bool color, bool depth) { }
        static readonly List<RenderTexture> s_Pool = new List<RenderTexture>();
        /// <summary>
        /// A pooled texture is reused when only width, height and format match. Unity also matches
        /// the depth buffer, anti-aliasing and the other settings.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default, RenderTextureReadWrite rw = RenderTextureReadWrite.Default, int antiAliasing = 1)
        {
            var i = s_Pool.FindIndex(r => r && r.width == width && r.height == height && r.format == format);
            if (i >= 0) { var r = s_Pool[i]; s_Pool.RemoveAt(i); return r; }
            return new RenderTexture(width, height, depthBuffer, format) { antiAliasing = antiAliasing };
        }
        public static void ReleaseTemporary(RenderTexture t) { if (t && !s_Pool.Contains(t)) s_Pool.Add(t); }
    }

    public sealed class Sprite : Object
    {
        Texture2D m_Tex; Rect m_Rect; Vector2 m_Pivot; float m_Ppu = 100; Vector4 m_Border;
        Sprite() { }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) => Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border, bool generateFallbackPhysicsShape = false)
        {
            if (texture == null) { Debug.LogError("Sprite.Create: texture is null"); return null; }
            if (rect.xMin < 0 || rect.yMin < 0 || rect.xMax > texture.width || rect.yMax > texture.height) { Debug.LogError("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture."); return null; }
            return new Sprite { m_Tex = texture, m_Rect = rect, m_Pivot = pivot, m_Ppu = pixelsPerUnit <= 0 ? 100 : pixelsPerUnit, m_Border = border };
        }
        public Texture2D texture => m_Tex;
        public Rect rect => m_Rect;
        public Rect textureRect => m_Rect;
        public Vector2 textureRectOffset => Vector2.zero;
        public Vector2 pivot => new Vector2(m_Pivot.x * m_Rect.width, m_Pivot.y * m_Rect.height);
        public float pixelsPerUnit => m_Ppu;
        public Vector4 border => m_Border;
        public bool packed => false;
        public Bounds bounds { get { var s = new Vector3(m_Rect.width / m_Ppu, m_Rect.height / m_Ppu, 0.2f); return new Bounds(new Vector3((0.5f - m_Pivot.x) * s.x, (0.5f - m_Pivot.y) * s.y, 0), s); } }
        public Texture2D associatedAlphaSplitTexture => null;
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        static readonly List<string> s_Names = new List<string>();
        Shader() { }
        /// <summary>
        /// Any non-empty name yields a shader, created on first request, unlike Unity, which
        /// returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (!s_Shaders.TryGetValue(name, out var s) || !s) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }
        public static int PropertyToID(string name) { name ??= ""; if (!s_Ids.TryGetValue(name, out int id)) { id = s_Names.Count; s_Names.Add(name); s_Ids[name] = id; } return id; }
        internal static string IdToName(int id) => id >= 0 && id < s_Names.Count ? s_Names[id] : "#" + id;
        public bool isSupported => true;
        /// <summary>
        /// Fixed at 2000 for every shader, unlike Unity, where the shader sets the queue.
        /// </summary>
        public int renderQueue => 2000;
        public static void EnableKeyword(string k) { }
        public static void DisableKeyword(string k) { }
        public static void SetGlobalFloat(string n, float v) { }
        public static void SetGlobalColor(string n, Color v) { }
    }

    public class Material : Object
    {
        sealed class St { public object o; public Dictionary<string, object> P = new(); public HashSet<string> K = new(); }
        St m_S;
        St S => m_S == null ? (m_S = new St { o = this }) : ReferenceEquals(m_S.o, this) ? m_S : (m_S = new St { o = this, P = new(m_S.P), K = new(m_S.K) });
        Dictionary<string, object> m_P => S.P;
        HashSet<string> m_K => S.K;
        int m_Queue = -1;
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { CopyPropertiesFromMaterial(source); shader = source.shader; name = source.name; m_Queue = source.m_Queue; }
        Material() : this(Shader.Find("Standard")) { }
        public void CopyPropertiesFromMaterial(Material m) { if (m == null) return; foreach (var kv in m.m_P) m_P[kv.Key] = kv.Value; foreach (var k in m.m_K) m_K.Add(k); }
        T Get<T>(string n, T def) => m_P.TryGetValue(n, out var v) && v is T t ? t : def;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
        public int renderQueue { get => m_Queue >= 0 ? m_Queue : shader != null ? shader.renderQueue : 2000; set => m_Queue = value; }
        public string[] shaderKeywords { get { var a = new string[m_K.Count]; m_K.CopyTo(a); return a; } set { m_K.Clear(); if (value != null) foreach (var k in value) m_K.Add(k); } }
        public void EnableKeyword(string k) => m_K.Add(k);
        public void DisableKeyword(string k) => m_K.Remove(k);
        public bool IsKeywordEnabled(string k) => m_K.Contains(k);
        /// <summary>
        /// True only for properties already set, plus _Color and _MainTex, unlike Unity, which
        /// checks the properties the shader declares.
        /// </summary>
        public bool HasProperty(string n) => m_P.ContainsKey(n) || n == "_Color" || n == "_MainTex";
        public bool HasProperty(int id) => HasProperty(Shader.IdToName(id));
        public void SetFloat(string n, float v) => m_P[n] = v;
        public void SetFloat(int id, float v) => SetFloat(Shader.IdToName(id), v);
        public float GetFloat(string n) => Get(n, 0f);
        public float GetFloat(int id) => GetFloat(Shader.IdToName(id));
        public void SetInt(string n, int v) => m_P[n] = (float)v;
        public void SetInt(int id, int v) => SetInt(Shader.IdToName(id), v);
        public int GetInt(string n) => (int)GetFloat(n);
        public int GetInt(int id) => GetInt(Shader.IdToName(id));
        public void SetInteger(string n, int v) => SetInt(n, v);
        public int GetInteger(string n) => GetInt(n);
        public void SetColor(string n, Color v) => m_P[n] = v;
        public void SetColor(int id, Color v) => SetColor(Shader.IdToName(id), v);
        public Color GetColor(string n) => m_P.TryGetValue(n, out var v) ? v is Color c ? c : v is Vector4 w ? (Color)w : Color.white : n == "_Color" ? Color.white : new Color(0, 0, 0, 0);
        public Color GetColor(int id) => GetColor(Shader.IdToName(id));
        public void SetVector(string n, Vector4 v) => m_P[n] = v;
        public void SetVector(int id, Vector4 v) => SetVector(Shader.IdToName(id), v);
        public Vector4 GetVector(string n) => m_P.TryGetValue(n, out var v) ? v is Vector4 w ? w : v is Color c ? (Vector4)c : Vector4.zero : Vector4.zero;
        public Vector4 GetVector(int id) => GetVector(Shader.IdToName(id));
        public void SetTexture(string n, Texture t) => m_P[n] = t;
        public void SetTexture(int id, Texture t) => SetTexture(Shader.IdToName(id), t);
        public Texture GetTexture(string n) => Get<Texture>(n, null);
        public Texture GetTexture(int id) => GetTexture(Shader.IdToName(id));
        public void SetTextureOffset(string n, Vector2 v) => m_P[n + "_ST.off"] = v;
        public Vector2 GetTextureOffset(string n) => Get(n + "_ST.off", Vector2.zero);
        public void SetTextureScale(string n, Vector2 v) => m_P[n + "_ST.scale"] = v;
        public Vector2 GetTextureScale(string n) => Get(n + "_ST.scale", Vector2.one);
        public void SetFloatArray(string n, float[] v) => m_P[n] = v;
        public void SetPass(int pass) { }
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth) { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void Flush() { }
    }
}
