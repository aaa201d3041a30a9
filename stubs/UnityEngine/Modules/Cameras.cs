// Stand-in for Unity (UnityEngine): Camera (screen/world conversions), Canvas, CanvasGroup, Renderer, SpriteRenderer, MeshRenderer, LineRenderer, TrailRenderer, MeshFilter, Mesh.
using System;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public enum SpriteDrawMode { Simple, Sliced, Tiled }
    public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }
    public enum LineTextureMode { Stretch, Tile, DistributePerSegment, RepeatPerSegment }

    public class Camera : Behaviour
    {
        static readonly List<Camera> s_All = new List<Camera>();
        public Camera() { s_All.Add(this); }
        static IEnumerable<Camera> Live() { s_All.RemoveAll(c => !c); return s_All.Where(c => c.isActiveAndEnabled); }
        public static Camera main => Live().Where(c => c.gameObject.CompareTag("MainCamera")).OrderBy(c => c.depth).FirstOrDefault();
        /// <summary>
        /// Always null in this stub, unlike Unity, which gives the camera that is rendering during
        /// render callbacks.
        /// </summary>
        public static Camera current => null;
        public static Camera[] allCameras => Live().ToArray();
        public static int allCamerasCount => Live().Count();
        /// <summary>
        /// New cameras start orthographic here, unlike Unity, where a new Camera is perspective by
        /// default.
        /// </summary>
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; } = -1f;
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; }
        public bool useOcclusionCulling { get; set; } = true;
        public int targetDisplay { get; set; }
        public int pixelWidth => targetTexture != null ? targetTexture.width : Math.Max(1, (int)(Screen.width * rect.width));
        public int pixelHeight => targetTexture != null ? targetTexture.height : Math.Max(1, (int)(Screen.height * rect.height));
        public Rect pixelRect => new Rect(0, 0, pixelWidth, pixelHeight);
        float m_Aspect = -1;
        public float aspect { get => m_Aspect > 0 ? m_Aspect : (float)pixelWidth / pixelHeight; set => m_Aspect = value; }
        public void ResetAspect() => m_Aspect = -1;
        /// <summary>
        /// Does nothing here, unlike Unity, which renders the camera on demand.
        /// </summary>
        public void Render() { }
        float HalfH(float dist) => orthographic ? orthographicSize : dist * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var t = transform; float hh = HalfH(v.z), hw = hh * aspect;
            return t.position + t.rotation * new Vector3((v.x * 2 - 1) * hw, (v.y * 2 - 1) * hh, v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var t = transform; var l = Quaternion.Inverse(t.rotation) * (p - t.position); float hh = HalfH(l.z), hw = hh * aspect;
            if (hh == 0) return new Vector3(0.5f, 0.5f, l.z);
            return new Vector3(l.x / hw * 0.5f + 0.5f, l.y / hh * 0.5f + 0.5f, l.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        public Ray ViewportPointToRay(Vector3 v)
        {
            if (orthographic) { var o = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)); return new Ray(o, transform.forward); }
            var a = transform.position; return new Ray(a, ViewportToWorldPoint(new Vector3(v.x, v.y, 1)) - a);
        }
        public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
        /// <summary>
        /// Gives the camera's own transform as a matrix, unlike Unity, which gives its inverse,
        /// mapping world to camera space with Z flipped so that the camera looks down negative Z.
        /// </summary>
        public Matrix4x4 worldToCameraMatrix => Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one);
    }

    public sealed class Canvas : Behaviour
    {
        public static event Action willRenderCanvases;
        public static void ForceUpdateCanvases() => willRenderCanvases?.Invoke();
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public float planeDistance { get; set; } = 100f;
        public bool pixelPerfect { get; set; }
        public float referencePixelsPerUnit { get; set; } = 100f;
        public int targetDisplay { get; set; }
        public bool overridePixelPerfect { get; set; }
        public int renderOrder => sortingOrder;
        float m_Scale = 1f;
        public float scaleFactor { get => m_Scale; set => m_Scale = value <= 0 ? 1f : value; }
        public bool isRootCanvas { get { var p = transform.parent; return p == null || p.GetComponentInParent<Canvas>() == null; } }
        public Canvas rootCanvas { get { var c = this; var p = transform.parent; while (p != null) { var pc = p.GetComponentInParent<Canvas>(); if (pc == null) break; c = pc; p = pc.transform.parent; } return c; } }
        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
    }

    public sealed class CanvasGroup : Behaviour
    {
        float m_Alpha = 1f;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public class Renderer : Component
    {
        Material[] m_Shared = new Material[0]; bool m_Inst;
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Only checks that the renderer is enabled and its object is active, unlike Unity, where
        /// isVisible means some camera actually rendered it.
        /// </summary>
        public bool isVisible => enabled && gameObject != null && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public int rendererPriority { get; set; }
        public bool receiveShadows { get; set; } = true;
        public bool forceRenderingOff { get; set; }
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public Material sharedMaterial { get => m_Shared.Length > 0 ? m_Shared[0] : null; set { m_Shared = new[] { value }; m_Inst = false; } }
        public Material[] sharedMaterials { get => (Material[])m_Shared.Clone(); set { m_Shared = value ?? new Material[0]; m_Inst = false; } }
        public Material material
        {
            get { if (m_Shared.Length == 0) m_Shared = new[] { new Material(Shader.Find("Sprites/Default")) }; Instance(); return m_Shared[0]; }
            set => sharedMaterial = value;
        }
        public Material[] materials { get { Instance(); return (Material[])m_Shared.Clone(); } set => sharedMaterials = value; }
        void Instance() { if (m_Inst) return; m_Inst = true; for (int i = 0; i < m_Shared.Length; i++) if (m_Shared[i] != null) m_Shared[i] = new Material(m_Shared[i]) { name = m_Shared[i].name + " (Instance)" }; }
        protected virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.one);
        /// <summary>
        /// The box is moved and scaled by the transform but never rotated, unlike Unity's world
        /// bounds, which enclose the rotated shape.
        /// </summary>
        public Bounds bounds { get { var t = transform; var l = LocalBounds; var s = t.lossyScale; return new Bounds(t.position + Vector3.Scale(l.center, s), new Vector3(Math.Abs(l.size.x * s.x), Math.Abs(l.size.y * s.y), Math.Abs(l.size.z * s.z))); } }
        public Bounds localBounds => LocalBounds;
        /// <summary>
        /// Both property-block calls do nothing here, unlike Unity, where Get fills the block with
        /// the renderer's overrides and Set applies them.
        /// </summary>
        public void GetPropertyBlock(MaterialPropertyBlock b) { }
        public void SetPropertyBlock(MaterialPropertyBlock b) { }
    }
    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> m = new Dictionary<string, object>();
        public void SetFloat(string n, float v) => m[n] = v;
        public void SetColor(string n, Color v) => m[n] = v;
        public void SetTexture(string n, Texture v) => m[n] = v;
        public float GetFloat(string n) => m.TryGetValue(n, out var v) && v is float f ? f : 0;
        public void Clear() => m.Clear();
        public bool isEmpty => m.Count == 0;
    }

    public sealed class SpriteRenderer : Renderer
    {
        Sprite m_Sprite; Vector2 m_Size;
        public Sprite sprite { get => m_Sprite; set { m_Sprite = value; if (value != null) m_Size = value.bounds.size; } }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size { get => m_Size; set => m_Size = value; }
        public SpriteMaskInteraction maskInteraction { get; set; }
        protected override Bounds LocalBounds => m_Sprite == null ? new Bounds() : drawMode == SpriteDrawMode.Simple ? m_Sprite.bounds : new Bounds(m_Sprite.bounds.center, new Vector3(m_Size.x, m_Size.y, 0.2f));
    }

    public sealed class MeshRenderer : Renderer
    {
        protected override Bounds LocalBounds { get { var f = GetComponent<MeshFilter>(); return f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds(); } }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh; bool m_Inst;
        public Mesh sharedMesh { get => m_Mesh; set { m_Mesh = value; m_Inst = false; } }
        public Mesh mesh { get { if (m_Mesh == null) m_Mesh = new Mesh(); else if (!m_Inst) m_Mesh = m_Mesh.Copy(); m_Inst = true; return m_Mesh; } set => sharedMesh = value; }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Color[] colors { get; set; } = new Color[0];
        public Bounds bounds { get; set; }
        public int vertexCount => vertices.Length;
        internal Mesh Copy() => new Mesh { vertices = (Vector3[])vertices.Clone(), triangles = (int[])triangles.Clone(), uv = (Vector2[])uv.Clone(), normals = (Vector3[])normals.Clone(), colors = (Color[])colors.Clone(), bounds = bounds, name = name };
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; normals = new Vector3[0]; colors = new Color[0]; }
        public void RecalculateBounds() { var b = new Bounds(vertices.Length > 0 ? vertices[0] : Vector3.zero, Vector3.zero); foreach (var v in vertices) b.Encapsulate(v); bounds = b; }
        /// <summary>
        /// Leaves normals unchanged, unlike Unity, which computes them from the triangles.
        /// </summary>
        public void RecalculateNormals() { }
        public void SetVertices(List<Vector3> v) => vertices = v.ToArray();
        /// <summary>
        /// The submesh index is ignored and the whole triangle list is replaced, unlike Unity,
        /// which sets only that submesh.
        /// </summary>
        public void SetTriangles(int[] t, int sub) => triangles = t;
        public void SetUVs(int ch, List<Vector2> u) => uv = u.ToArray();
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Pos = new Vector3[0];
        public int positionCount { get => m_Pos.Length; set { var a = m_Pos; Array.Resize(ref a, Math.Max(0, value)); m_Pos = a; } }
        public void SetPosition(int i, Vector3 p) { if (i < 0 || i >= m_Pos.Length) throw new ArgumentOutOfRangeException(nameof(i)); m_Pos[i] = p; }
        public Vector3 GetPosition(int i) => m_Pos[i];
        public void SetPositions(Vector3[] p) { if (p == null) return; Array.Copy(p, m_Pos, Math.Min(p.Length, m_Pos.Length)); }
        public int GetPositions(Vector3[] p) { int n = Math.Min(p.Length, m_Pos.Length); Array.Copy(m_Pos, p, n); return n; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public AnimationCurve widthCurve { get; set; } = AnimationCurve.Constant(0, 1, 1);
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public Gradient colorGradient { get; set; } = new Gradient();
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public int numCapVertices { get; set; }
        public int numCornerVertices { get; set; }
        public LineTextureMode textureMode { get; set; }
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool emitting { get; set; } = true;
        public float minVertexDistance { get; set; } = 0.1f;
        public bool autodestruct { get; set; }
        /// <summary>
        /// No trail points are kept, so the count is always 0 and Clear has nothing to remove,
        /// unlike Unity, where these reflect the points recorded so far.
        /// </summary>
        public int positionCount => 0;
        public void Clear() { }
    }
}
